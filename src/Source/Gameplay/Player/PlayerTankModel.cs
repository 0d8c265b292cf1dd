using System.Collections;
using UnityEngine;

/// <summary>
/// The player's tank (when the weapon is a tank): it holds the tank gun; on death the destroyed tank's model
/// (the weapon's destroyedModelPath) shows for the tank's death time, and goes on revival.
/// </summary>
public class PlayerTankModel : PlayerModel
{
    private string _destroyedModelPath;
    private GameObject _destroyedModel;

    public void Init(string destroyedModelPath)
    {
        _destroyedModelPath = destroyedModelPath;
    }

    public override void DoDeath(WeaponType weaponType, PlayerAnimatedModel.EDeathType deathType, AnimationEndedDelegate deleg)
    {
        RemoveDestroyedModel();
        if (!string.IsNullOrEmpty(_destroyedModelPath))
        {
            _destroyedModel = ResourcesManager.LoadAndInstantiateAsset<GameObject>(_destroyedModelPath);
            if (_destroyedModel != null)
            {
                _destroyedModel.transform.parent = transform;
                _destroyedModel.transform.localPosition = Vector3.zero;
                _destroyedModel.transform.localRotation = Quaternion.identity;
            }
        }
        StartCoroutine(WaitAndCall(PlayerHelper.Config.TankDeathDuration, deleg));
    }

    public override void DoRevive(GripWeaponType weaponType, PlayerAnimatedModel.EDeathType deathType, PlayerAnimatedModel.EReviveType typeRevive, AnimationEndedDelegate deleg)
    {
        RemoveDestroyedModel();
        if (deleg != null)
        {
            deleg();
        }
    }

    private void RemoveDestroyedModel()
    {
        if (_destroyedModel != null)
        {
            Destroy(_destroyedModel);
            _destroyedModel = null;
        }
    }

    private IEnumerator WaitAndCall(float time, AnimationEndedDelegate deleg)
    {
        yield return new WaitForSeconds(time);
        if (deleg != null)
        {
            deleg();
        }
    }
}
