/*
 * Base component for AI characters' visual models. On Awake it instantiates the Model prefab,
 * removes a child named delete_me, and parents the copy under this object with RotationModel
 * applied. It then calls the collider hook and turns off light probes on every renderer below.
 * Subclasses override the collider, ragdoll, piece and aiming hooks; ChangeModelToDestroyModel
 * swaps the live model for DestroyedModel at the same pose.
 */
using UnityEngine;

public class AIModel : MonoBehaviour
{
    public delegate void AIAnimationEndedDelegate();
    
    /// <summary>
    /// Default body bounds: centred 0.8 up, sized 1 by 2 by 1.5.
    /// </summary>
    public Bounds BodyBoundingBoxSize = new Bounds(new Vector3(0.0f, 0.8f, 0.0f), new Vector3(1.0f, 2.0f, 1.5f));
    public float RagdollTime = 3f;

    public GameObject Model;
    public GameObject DestroyedModel;

    public AnimationCullingType ForceCullingType;

    public Vector3 RotationModel = Vector3.zero;

    protected GameObject _model;

    public Transform _transform;

    protected virtual void InitSkeleton()
    {
        if (Model != null)
        {
            if (!_model)
            {
                _model = Instantiate(Model) as GameObject;
                _model.name = _model.name + " - MODEL";

                Transform deleteMe = _model.transform.Find("delete_me");

                if (deleteMe)
                    Destroy(deleteMe.gameObject);

                // Model now refers to the instance; later calls skip because _model is already
                // set.
                Model = _model;
            }
        }
    }

    protected virtual void Awake()
    {
        _transform = transform;

        InitSkeleton();

        if (_model)
        {
            _model.transform.localPosition = Vector3.zero;
            _model.transform.Rotate(RotationModel);
            // With worldPositionStays false, the zero local position and applied rotation carry
            // over under the new parent.
            _model.transform.SetParent(_transform, false);
        }
        ConstructCollider();
        UseProbesApply(_transform);
    }

    public virtual void DetachSomePieces(HitDescriptor hitDescriptor)
    {
        
    }

    /// <summary>
    /// Toggles ragdoll physics under this transform while passing ArmorBehaviour as an excluded
    /// type, and sets the regular collider to the opposite state.
    /// </summary>
    public virtual void SwitchRagdoll(bool enabled)
    {
        if (enabled)
        {
            Utils.EnableRagdoll(_transform, true, new System.Type[] {typeof(ArmorBehaviour)});
            SwitchCollider(false);
        }
        else
        {
            Utils.EnableRagdoll(_transform, false, new System.Type[] { typeof(ArmorBehaviour) });
            SwitchCollider(true);
        }
    }

    private void UseProbesApply(Transform rootTransform)
    {
        Renderer[] renderers = rootTransform.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in renderers)
        {
            renderer.useLightProbes = false;
        }
    }

    protected virtual void ConstructCollider()
    {
    }

    protected virtual void SwitchCollider(bool enable)
    {
        
    }

    public virtual Vector3 GetAimingBoneLocation()
    {
        return _transform.position;
    }

    public bool IsModelValid()
    {
        return _model != null;
    }

    public void DestroyModel()
    {
        if (_model)
            Destroy(_model);
    }

    public void ResetModelRotation()
    {
        _model.transform.localRotation = Quaternion.identity;
    }
    
    public void ApplyLayer(int layer)
    {
        if (_model)
        {
            ApplyLayer(_model.transform, layer);
        }
    }

    /// <summary>
    /// Sets the layer recursively on the object and every descendant.
    /// </summary>
    public static void ApplyLayer(Transform gameObjectTransform, int gameObjectLayer)
    {
        gameObjectTransform.gameObject.layer = gameObjectLayer;

        for (int i = 0; i < gameObjectTransform.childCount; i++)
        {
            ApplyLayer(gameObjectTransform.GetChild(i), gameObjectLayer);
        }
    }

    public virtual void ChangeModelToDestroyModel()
    {
        // The old model's transform is captured before Destroy; Unity removes the object at the
        // end of the frame, so its pose can still be read.
        Transform thisModelLoc = _model.transform;
        DestroyModel();
        if (DestroyedModel != null)
        {
            _model = Instantiate(DestroyedModel, _transform.position, _transform.rotation) as GameObject;

            _model.transform.position = thisModelLoc.position;
            _model.transform.rotation = thisModelLoc.rotation;
            _model.transform.parent = _transform;
        }
    }
}
