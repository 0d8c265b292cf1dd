/*
 * Base component on the camera root that holds the hit being followed, the killed enemy and a
 * finish callback. Create gets a RifleBulletCamera on the camera root through
 * Util.GetOrAddComponent and fills these fields. It then calls the virtual Init, so subclasses can
 * read the fields there.
 */
using UnityEngine;

using System;

public class BulletCamera : MonoBehaviour {
    protected HitDescriptor      _target;
    protected AIHumanBehaviour_Wrapper _killedEnemy;
    protected Action             _onFinish;

    public static bool Exists {
        get { return
                   SingletonMonoBehaviour<CameraRoot>.Exists &&
                   SingletonMonoBehaviour<CameraRoot>.Instance.gameObject.GetComponent<BulletCamera>() != null;
        }
    }

    public static BulletCamera Create(HitDescriptor hitDescriptor, AIBehaviour killedEnemy, Action onFinish) {
        var bc = Util.GetOrAddComponent<RifleBulletCamera>(SingletonMonoBehaviour<CameraRoot>.Instance.gameObject);
        bc._onFinish = onFinish;
        bc._target = hitDescriptor;
        // The as cast leaves _killedEnemy null when the enemy is not an AIHumanBehaviour_Wrapper.
        bc._killedEnemy = killedEnemy as AIHumanBehaviour_Wrapper;
        HUD_Common.HideAllPainIndicators();
        bc.Init();
        return bc;
    }

    protected virtual void Init() {
    }

    public static AIBehaviour KilledEnemy {
        get {
            return Exists ? SingletonMonoBehaviour<CameraRoot>.Instance.GetComponent<BulletCamera>()._killedEnemy : null;
        }
    }
}
