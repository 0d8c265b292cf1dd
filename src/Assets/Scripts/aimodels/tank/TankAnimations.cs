using UnityEngine;

/// <summary>
/// A tank's body animations: the tracks' textures scroll with the tracks' speeds, a shot plays the barrel's recoil
/// and the body's rock away from the side the turret fires to.
/// </summary>
public class TankAnimations
{
    // The texture axis along which a track's texture runs.
    public enum ETrackOffsetOrientation
    {
        Horizontal,
        Vertical
    }

    private const float TRACK_TEXTURE_SPEED = 0.5f;

    private Animation _animation;
    private Material _leftTrackMaterial;
    private Material _rightTrackMaterial;
    private ETrackOffsetOrientation _orientation;
    private float _leftSpeed;
    private float _rightSpeed;
    private float _leftOffset;
    private float _rightOffset;
    private bool _moving;
    private string _shootBarrel;
    private string[] _shootBySector;

    public bool IsMoving
    {
        get { return _moving; }
    }

    public float LeftTrackOffset
    {
        get { return _leftOffset; }
    }

    public float RightTrackOffset
    {
        get { return _rightOffset; }
    }

    public void Init(Transform root, VehicleParameters.VehicleModelParameters parameters)
    {
        _animation = root.GetComponentInChildren<Animation>();
        _leftSpeed = _rightSpeed = 0f;
        _leftOffset = _rightOffset = 0f;
        _moving = false;
        if (parameters == null)
        {
            return;
        }
        _orientation = parameters.TrackOffsetOrientation;
        _leftTrackMaterial = FindTrackMaterial(root, parameters.TrackLeftName, parameters.MaterialTrackName);
        _rightTrackMaterial = FindTrackMaterial(root, parameters.TrackRightName, parameters.MaterialTrackName);
        _shootBarrel = parameters.ShootBarrel;
        _shootBySector = new string[]
        {
            parameters.ShootForward, parameters.ShootForwardRight, parameters.ShootRight, parameters.ShootBackRight,
            parameters.ShootBack, parameters.ShootBackLeft, parameters.ShootLeft, parameters.ShootForwardLeft
        };
    }

    public void SetTrackSpeed(float speedLeftTrack, float speedRightTrack)
    {
        _leftSpeed = speedLeftTrack;
        _rightSpeed = speedRightTrack;
    }

    public void DoStartMove()
    {
        _moving = true;
    }

    public void DoEndMove()
    {
        _moving = false;
        SetTrackSpeed(0f, 0f);
    }

    // targetAngle: the turret's yaw in degrees, already shifted by half a sector (0 .. 360).
    public void DoShotGun(float targetAngle)
    {
        Play(_shootBarrel);
        if (_shootBySector != null)
        {
            int sector = Mathf.Clamp((int)(Mathf.Repeat(targetAngle, 360f) / 45f), 0, _shootBySector.Length - 1);
            Play(_shootBySector[sector]);
        }
    }

    public void UpdateDriving()
    {
        float dt = Time.deltaTime;
        _leftOffset = Mathf.Repeat(_leftOffset + _leftSpeed * TRACK_TEXTURE_SPEED * dt, 1f);
        _rightOffset = Mathf.Repeat(_rightOffset + _rightSpeed * TRACK_TEXTURE_SPEED * dt, 1f);
        ApplyOffset(_leftTrackMaterial, _leftOffset);
        ApplyOffset(_rightTrackMaterial, _rightOffset);
    }

    private void ApplyOffset(Material material, float offset)
    {
        if (material == null)
        {
            return;
        }
        material.mainTextureOffset = _orientation == ETrackOffsetOrientation.Horizontal ? new Vector2(offset, 0f) : new Vector2(0f, offset);
    }

    private void Play(string clip)
    {
        if (_animation != null && !string.IsNullOrEmpty(clip) && _animation[clip] != null)
        {
            _animation.Play(clip, PlayMode.StopSameLayer);
        }
    }

    private static Material FindTrackMaterial(Transform root, string trackName, string materialName)
    {
        Transform track = string.IsNullOrEmpty(trackName) ? null : Utils.FindTransform(root, trackName);
        Renderer renderer = track != null ? track.GetComponent<Renderer>() : null;
        if (renderer == null)
        {
            return null;
        }
        foreach (Material material in renderer.materials)
        {
            if (material != null && (string.IsNullOrEmpty(materialName) || material.name.StartsWith(materialName)))
            {
                return material;
            }
        }
        return null;
    }
}
