/*
 * Shows a muzzle flash for the length of its animation clip. Play makes the child renderers
 * visible, restarts the animation from time zero and starts a countdown. Update hides the
 * renderers once the countdown runs out. Start caches the renderers, stops the animation and hides
 * the flash.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour
{
    Renderer[] _renderers;
    float _flashDuration;
    float _showTimeLeft;

    void Start()
    {
        _renderers = GetComponentsInChildren<Renderer>();

        _flashDuration = animation.clip.length;

        _showTimeLeft = 0;
        
        Stop();

        SetVisible(false);
    }

    public void SetVisible(bool visible)
    {
        foreach (Renderer renderer in _renderers)
        {
            renderer.enabled = visible;
        }
    }

    void Update()
    {
        // The renderers are re-hidden every frame once the countdown runs out.
        if (_showTimeLeft <= 0)
        {
            SetVisible(false);
        }
        else
        {
            _showTimeLeft -= Time.deltaTime;
        }
    }

    void Play()
    {
        _showTimeLeft = _flashDuration;
        SetVisible(true);
        animation.Rewind();
        animation[animation.clip.name].time = 0.0f;
        animation.Play();
    }

    public void Play(Vector3 shotDirection)
    {
        // Points local +X along the shot before playing.
        transform.right = shotDirection;
        Play();
    }

    public void BindTo(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public void Stop()
    {
        animation.Stop();
    }
}
