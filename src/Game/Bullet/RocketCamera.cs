using System;
using UnityEngine;

/// <summary>
/// The rocket camera: when the player's rocket is about to kill, the camera watches the blast point from aside in
/// slow motion, then the rocket blows up (onFinish) and the camera returns.
/// </summary>
public class RocketCamera : MonoBehaviour
{
    private const float DURATION = 1.5f;
    private const float SLOMO = 0.2f;
    private const float DISTANCE = 6f;
    private const float HEIGHT = 2f;

    private AIBehaviour _target;
    private Action _onFinish;
    private float _elapsed;

    public static bool Exists
    {
        get
        {
            return SingletonMonoBehaviour<CameraRoot>.Exists &&
                   SingletonMonoBehaviour<CameraRoot>.Instance.gameObject.GetComponent<RocketCamera>() != null;
        }
    }

    public static RocketCamera Create(Vector3 point, AIBehaviour target, Action onFinish)
    {
        RocketCamera rc = Util.GetOrAddComponent<RocketCamera>(SingletonMonoBehaviour<CameraRoot>.Instance.gameObject);
        rc._target = target;
        rc._onFinish = onFinish;
        rc.Init(point);
        return rc;
    }

    private void Init(Vector3 point)
    {
        _elapsed = 0f;
        CameraRoot.SetControl(false);

        Vector3 direction = point - transform.position;
        direction.y = 0f;
        if (direction.sqrMagnitude < 0.0001f)
        {
            direction = transform.forward;
        }
        transform.position = point - direction.normalized * DISTANCE + Vector3.up * HEIGHT;
        transform.LookAt(point);

        TimeManager.RunSlomoEffectImmediately(SLOMO);
        GameMessenger.Send(GameMessenger.Messages.BulletCameraStarted);
    }

    private void Update()
    {
        _elapsed += TimeManager.RealtimeDelta;
        if (_elapsed < DURATION)
        {
            return;
        }

        TimeManager.Reset();
        CameraRoot.SetControl(true);
        if (_target != null)
        {
            _target.SetPause(false);
        }

        Action onFinish = _onFinish;
        _onFinish = null;
        Destroy(this);
        GameMessenger.Send(GameMessenger.Messages.BulletCameraFinished);

        if (onFinish != null)
        {
            onFinish();
        }
    }
}
