using UnityEngine;

/// <summary>
/// The Browning stationary gun: it turns its tower (Dummy_hor) and barrel (Dummy_vert) as the gunner aims.
/// </summary>
public class StationaryGunBrauning : StationaryGun
{
    protected override void Awake()
    {
        base.Awake();

        _towerTransform = Utils.FindTransform(transform, "Dummy_hor");
        _barrelTransform = Utils.FindTransform(transform, "Dummy_vert");

        if (_towerTransform != null)
        {
            _initialTowerRotation = _towerTransform.localRotation;
        }

        if (_barrelTransform != null)
        {
            _initialBarrelRotation = _barrelTransform.localRotation;
        }
    }
}
