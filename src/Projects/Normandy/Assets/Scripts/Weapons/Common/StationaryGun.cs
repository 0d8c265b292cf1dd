/*
 * Turns a stationary weapon's tower and barrel from touch input within configured angle limits.
 * OverrideAimingParameters sets the limits, sensitivities and starting angles, and marks the gun
 * as just initialised. MoveGun then adds scaled deltas to the stored horizontal and vertical
 * angles, clamps them, and rebuilds each part's rotation from its initial rotation.
 * SetCameraBinding parents the camera's position and target to the barrel so that the view follows
 * it.
 */
using UnityEngine;

public class StationaryGun : PlayerWeaponBehaviour
{
    [SerializeField]
    public CameraBinding BindingCamera { get; private set; }

    [SerializeField]
    public float SensivityHorizontal { get; protected set; }

    [SerializeField]
    public float SensivityVertical { get; protected set; }

    [SerializeField]
    public int LeftAngle { get; protected set; }

    [SerializeField]
    public int RightAngle { get; protected set; }

    [SerializeField]
    public int MinVerticalAngle { get; protected set; }

    [SerializeField]
    public int MaxVerticalAngle { get; protected set; }



    protected float _rotationHorizontal;
    protected float _rotationVertical;
    protected Transform _towerTransform;
    protected Transform _barrelTransform;
    protected Quaternion _initialTowerRotation = Quaternion.identity;
    protected Quaternion _initialBarrelRotation = Quaternion.identity;
    
    private bool _justInited = true;
    /// <summary>
    /// Scales touch delta times sensitivity into radians.
    /// </summary>
    private readonly float MULTIPLIER = 0.005f;

    public virtual void OverrideAimingParameters(AimingParameters overridedParams)
    {
        // Left and down angles arrive as positive degrees and are negated, so LeftAngle and
        // MinVerticalAngle are the lower bounds; a left angle of 30.4 becomes -30.
        LeftAngle = Mathf.RoundToInt(-overridedParams.CameraHorizontalLeftAngle);
        RightAngle = Mathf.RoundToInt(overridedParams.CameraHorizontalRightAngle);
        MinVerticalAngle = Mathf.RoundToInt(-overridedParams.CameraVerticalDownAngle);
        MaxVerticalAngle = Mathf.RoundToInt(overridedParams.CameraVerticalUpAngle);
        SensivityHorizontal = overridedParams.SensivityHorizontal;
        SensivityVertical = overridedParams.SensivityVertical;

        // Starting angles are stored in radians, degrees times pi over 180, which is the unit
        // MoveGun works in.
        _rotationHorizontal = 0.017453292f * overridedParams.InitHorizontalAngle;
        _rotationVertical = 0.017453292f * overridedParams.InitVerticalUpAngle;

        // Makes the next MoveGun apply the new angles even when the touch delta is zero.
        _justInited = true;
    }

    public void MoveGun(Vector3 touchDelta)
	{
        // Angles are kept in radians but compared in degrees. A delta.x of 100 with sensitivity 2
        // adds 1 radian, about 57 degrees, and a RightAngle of 45 clamps that back to 45 degrees.
        if (touchDelta != Vector3.zero || _justInited)
        {
            _justInited = false;

            _rotationHorizontal += touchDelta.x * SensivityHorizontal * MULTIPLIER;

            if (_rotationHorizontal * Mathf.Rad2Deg < LeftAngle)
            {
                _rotationHorizontal = LeftAngle * Mathf.Deg2Rad;
            }
            else if (_rotationHorizontal * Mathf.Rad2Deg > RightAngle)
            {
                _rotationHorizontal = RightAngle * Mathf.Deg2Rad;
            }

            if (_towerTransform != null)
            {
                // Resetting to the initial rotation before Rotate makes the result absolute
                // instead of adding to the previous turn. Both parts turn about their local
                // forward axis.
                _towerTransform.localRotation = _initialTowerRotation;
                _towerTransform.Rotate(Vector3.forward, _rotationHorizontal * Mathf.Rad2Deg);
            }

            _rotationVertical += touchDelta.y * SensivityVertical * MULTIPLIER;
            if (_rotationVertical * Mathf.Rad2Deg < MinVerticalAngle)
            {
                _rotationVertical = MinVerticalAngle * Mathf.Deg2Rad;
            }
            else if (_rotationVertical * Mathf.Rad2Deg > MaxVerticalAngle)
            {
                _rotationVertical = MaxVerticalAngle * Mathf.Deg2Rad;
            }
            
            if (_barrelTransform != null)
            {
                _barrelTransform.localRotation = _initialBarrelRotation;
                _barrelTransform.Rotate(Vector3.forward, _rotationVertical * Mathf.Rad2Deg);
            }
        }
	}

    public void Init(TurretData weaponData)
    {
        base.Init(weaponData);
        // Zeroes the stored angles after the base initialisation.
        _rotationVertical = 0.0f;
        _rotationHorizontal = 0.0f;
    }

    public void SetCameraBinding(CameraBinding cameraBinding)
    {
        BindingCamera = cameraBinding;
        // The binding transforms become children of the barrel; if _barrelTransform is null they
        // are placed at the scene root instead.
        BindingCamera.Positioning.BindPositionTransform.parent = _barrelTransform;
        BindingCamera.Positioning.BindTargetTransform.parent = _barrelTransform;
    }
}
