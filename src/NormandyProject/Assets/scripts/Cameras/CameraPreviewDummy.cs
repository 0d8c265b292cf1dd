using System;
using UnityEngine;

/// <summary>
/// The point the camera follows in a flight along a trajectory (the transition between blockings): Run carries it
/// from the trajectory's start to its end in the given time, easing by the camera config's FactorMove curve.
/// </summary>
public class CameraPreviewDummy : MonoBehaviour
{
    // metres a second of a flight whose time is not given
    private const float DEFAULT_SPEED = 8f;

    private ITrajectoryMover _mover;
    private float _elapsed;
    private float _flightTime;
    private bool _running;
    private Action _onFinish;

    // the flight's time at the default speed
    public float _time;

    public static CameraPreviewDummy Create()
    {
        return new GameObject("CameraPreviewDummy").AddComponent<CameraPreviewDummy>();
    }

    public void Init(ITrajectoryMover mover)
    {
        _mover = mover;
        _time = mover.Length / DEFAULT_SPEED;
        Place(0f);
    }

    public void Run(float flightTime, Action onFinish)
    {
        _flightTime = flightTime;
        _onFinish = onFinish;
        _elapsed = 0f;
        _running = true;
        if (_flightTime <= 0f)
        {
            Finish();
        }
    }

    private void Place(float part)
    {
        Quaternion rotation;
        transform.position = _mover.PointAtLength(_mover.Length * part, out rotation);
        transform.rotation = rotation;
    }

    private void Update()
    {
        if (!_running)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        if (_elapsed >= _flightTime)
        {
            Finish();
            return;
        }

        Place(Mathf.Clamp01(PlayerHelper.Config.FactorMove.Evaluate(_elapsed / _flightTime)));
    }

    private void Finish()
    {
        _running = false;
        Place(1f);
        if (_onFinish != null)
        {
            Action onFinish = _onFinish;
            _onFinish = null;
            onFinish();
        }
        Destroy(gameObject);
    }
}
