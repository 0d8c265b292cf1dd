using UnityEngine;

/// <summary>
/// The root motion of the player's model: how far its root bone (Bip001, else the model) has moved in the plane
/// since the animation that plays began, and in the last frame. The model names the animation it starts
/// (ManualSelectPlayingAnimation); ReEvaluate takes the bone's place as the new start.
/// </summary>
public class RootMotionSynchronizer : MonoBehaviour
{
    private const string ROOT_BONE_NAME = "Bip001";

    private Transform _model;
    private Transform _rootBone;
    private Vector3 _startPosition;
    private Vector3 _offset;
    private Vector3 _deltaOffset;
    private string _playingAnimation;

    public bool AutomaticAnimationChoosing { get; set; }

    public Vector3 OffsetRootMotion
    {
        get { return _offset; }
    }

    public Vector3 DeltaOffsetRootMotion
    {
        get { return _deltaOffset; }
    }

    public string PlayingAnimation
    {
        get { return _playingAnimation; }
    }

    public void Init(Transform model)
    {
        _model = model;
        _rootBone = model != null ? Utils.FindTransformRecursive(model, ROOT_BONE_NAME) : null;
        if (_rootBone == null)
        {
            _rootBone = model;
        }
        AutomaticAnimationChoosing = true;
        ReEvaluate();
    }

    public void ManualSelectPlayingAnimation(string animationName)
    {
        _playingAnimation = animationName;
        ReEvaluate();
    }

    public void ReEvaluate()
    {
        _startPosition = BonePosition();
        _offset = Vector3.zero;
        _deltaOffset = Vector3.zero;
    }

    private Vector3 BonePosition()
    {
        if (_rootBone == null || _model == null)
        {
            return Vector3.zero;
        }
        Vector3 local = _model.InverseTransformPoint(_rootBone.position);
        local.y = 0f;
        return local;
    }

    private void LateUpdate()
    {
        Vector3 offset = BonePosition() - _startPosition;
        _deltaOffset = offset - _offset;
        _offset = offset;
    }
}
