/*
 * Sways an object back and forth around axis, starting from the rotation it has when enabled.
 * Amplitude and speed are picked at random on each enable, and the original rotation is restored
 * on disable.
 */
using UnityEngine;

public class AnimatedGeometry : MonoBehaviour
{

    public float minAngle = 5f;
    public float maxAngle = 30f;
    public float minSpeed = 0.5f;
    public float maxSpeed = 2f;
    public Vector3 axis = Vector3.right;

    Transform _transform;
    Quaternion _rotation;
    Quaternion _start;
    Quaternion _end;
    float _speed;

    void Awake()
    {
        _transform = transform;
    }

    void OnEnable()
    {
        _rotation = _transform.localRotation;

        // With minAngle 5 and maxAngle 30, a Random.value of 0.2 gives 10, so the swing runs from
        // -10 to +10.
        float angle = Random.value * (maxAngle - minAngle) + minAngle;
        _start = Quaternion.AngleAxis(-angle, axis);
        _end = Quaternion.AngleAxis(angle, axis);

        _speed = Random.value * (maxSpeed - minSpeed) + minSpeed;
    }

    void OnDisable()
    {
        _transform.localRotation = _rotation;
    }

    void Update()
    {
        // The sine is mapped from -1..1 to 0..1 to drive the blend.
        _transform.localRotation = _rotation * Quaternion.Lerp(_start, _end, Mathf.Sin(Time.time * _speed) * 0.5f + 0.5f);
    }
}
