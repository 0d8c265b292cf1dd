using UnityEngine;

/// <summary>
/// An affector that shows an effect of EffectsRoot (fire, sparks) on the affected enemy while it plays.
/// </summary>
public class BaseEffectAffector : BaseAffector
{
    protected Transform _parentTransform;
    protected GameObject _effectObject;

    public override void Init(AIBehaviour aiBehaviour, IAdditionalData addData, HitDescriptor hitDescriptor)
    {
        base.Init(aiBehaviour, addData, hitDescriptor);
        _parentTransform = aiBehaviour != null ? aiBehaviour.transform : transform;
    }

    protected void InstantiateEffect(string effectName)
    {
        if (!SingletonMonoBehaviour<EffectsRoot>.Exists)
        {
            return;
        }

        _effectObject = EffectsRoot.CaptureSFXEffect(effectName);
        if (_effectObject != null)
        {
            _effectObject.transform.parent = _parentTransform;
            _effectObject.transform.localPosition = Vector3.zero;
            _effectObject.transform.localRotation = Quaternion.identity;
        }
    }

    protected virtual void OnDestroy()
    {
        if (IsAffectorPlay())
        {
            StopAffector();
        }
    }
}
