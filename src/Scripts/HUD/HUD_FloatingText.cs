/*
 * Moves a label along a world-space path that speeds up in a screen-relative direction, projects
 * it onto the UI each frame, and fades it out over a set duration. Setup activates the object and
 * resets all motion. Update deactivates the object once alpha drops to about zero, so Setup can
 * reuse it.
 */
using UnityEngine;

public class HUD_FloatingText : MonoBehaviour
{
    private float _duration;
    private float _lifeTime;
    private Vector3 _worldPosition;
    private Vector3 _worldVelocity;
    private float _angle;

    private UILabel _label;

    private void Update()
    {
        if (!_label)
        {
            return;
        }
        // The direction is world up rotated by _angle about the camera's forward axis; velocity
        // grows along it by 2 units per second each second.
        var offset = Quaternion.AngleAxis(_angle, CameraRoot.UnityCamera.transform.forward) * Vector3.up;
        _worldVelocity += offset * 2f * Time.deltaTime;
        _worldPosition += _worldVelocity * Time.deltaTime;

        var viewport = CameraRoot.UnityCamera.WorldToViewportPoint(_worldPosition + offset * 0.5f);
        transform.position = UICamera.mainCamera.ViewportToWorldPoint(viewport);
        // Keeps the parent's z so the label stays in the UI plane.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.parent.position.z);

        _lifeTime += Time.deltaTime;
        // For example, a duration of 2 and a lifetime of 1 give an alpha of 0.5.
        _label.alpha = Mathf.Clamp01(1f - _lifeTime / _duration);

        if (_label.alpha <= 0.01f)
        {
            gameObject.SetActive(false);
        }
    }

    public void Setup(Vector3 worldPosition, string text, float duration, float angle)
    {
        gameObject.SetActive(true);

        _label = GetComponent<UILabel>();
        _worldPosition = worldPosition;
        _worldVelocity = Vector3.zero;
        _label.text = text;
        _label.color = new Color(1, 0.25f, 0.25f, 1);
        _duration = duration;
        _lifeTime = 0f;
        _angle = angle;
    }
}
