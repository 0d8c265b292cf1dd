/*
 * A reload button that shows two ammo counts split by a label and tints its two backgrounds by
 * ammo status. It dims the backgrounds while pressed and shows a copy of the current weapon on the
 * HUD layer. SetText skips all work when both values match the last call. SetIconWeapon replaces
 * the previous copy, and SetEnable also toggles the icon holder.
 */
using UnityEngine;

public class HUD_ReloadButton : HUD_SimpleButton
{
    private GameObject _weaponPrefab;
    private UILabel _ammoLabel1;
    private UILabel _ammoLabel2;
    private float _ammo1;
    private float _ammo2;
    private UILabel _split;
    private UISprite _back1;
    private UISprite _back2;
    private Transform _weaponIconTransform;


    /// <summary>
    /// Children are looked up before base.Create runs.
    /// </summary>
    protected override void Create()
    {
        _back1 = Utils.FindComponent<UISprite>(gameObject, "Background1");
        _back2 = Utils.FindComponent<UISprite>(gameObject, "Background2");
        _split = Utils.FindComponent<UILabel>(gameObject, "split");
        _ammoLabel1 = Utils.FindComponent<UILabel>(gameObject, "ammoLabel1");
        _ammoLabel2 = Utils.FindComponent<UILabel>(gameObject, "ammoLabel2");
        _weaponIconTransform = Utils.FindTransform(transform, "weaponIcon");

        base.Create();
    }

    public void SetText(float ammo1, float ammo2)
    {
        // The cached values start at zero, so a first call with 0 and 0 changes nothing and leaves
        // the labels as the scene set them.
        if (_ammo1.Equals(ammo1) && _ammo2.Equals(ammo2))
        {
            return;
        }

        // With ammo1 below ammo2, the backgrounds turn orange when the weapon does not need a
        // reload yet and red when it does; otherwise they are white. For example, 3 and 30 with a
        // reload needed gives red.
        if (ammo1 < ammo2)
        {
            if (!PlayerWeaponRoot.NeedReloadCurWeapon())
            {
                _back1.color = new Color(255 / 255f, 166 / 255f, 55 / 255f);
                _back2.color = new Color(255 / 255f, 166 / 255f, 55 / 255f);
            }
            else
            {
                _back1.color = Color.red;
                _back2.color = Color.red;
            }
        }
        else
        {
            _back1.color = Color.white;
            _back2.color = Color.white;
        }


        // Each label is rewritten only when its own value changed, and values are floored for
        // display, so 7.9 shows as 7.
        if (_ammoLabel1 != null && !_ammo1.Equals(ammo1))
        {
            _ammoLabel1.text = Mathf.FloorToInt(ammo1).ToString();
            _ammoLabel1.enabled = true;
        }

        if (_ammoLabel2 != null && !_ammo2.Equals(ammo2))
        {
            _ammoLabel2.text = Mathf.FloorToInt(ammo2).ToString();
            _ammoLabel2.enabled = true;
        }

        _split.enabled = true;

        _ammo1 = ammo1;
        _ammo2 = ammo2;
    }

    public void SetIconWeapon(GameObject weapon)
    {
        if (!weapon || _weaponIconTransform == null)
        {
            return;
        }

        // Destroys the previous copy so only one icon instance sits under the holder.
        if (_weaponPrefab)
        {
            Destroy(_weaponPrefab);
        }

        _weaponPrefab = Instantiate(weapon) as GameObject;

        if (_weaponPrefab != null)
        {
            _weaponPrefab.transform.parent = _weaponIconTransform;
            _weaponPrefab.transform.localPosition = Vector3.zero;
            // Puts every renderer of the copy on the HUD layer.
            Utils.SetLayerToRenderers(_weaponPrefab, Const.HUDLayer);
        }
    }

    protected override void SetEnable(bool enable)
    {
        base.SetEnable(enable);
        if (_weaponIconTransform != null)
        {
            _weaponIconTransform.gameObject.SetActive(enable);
        }
    }

    protected override void Button_Press(bool pressed)
    {
        base.Button_Press(pressed);

        // Pressing halves the alpha of both backgrounds, and releasing restores it.
        if (pressed)
        {
            _back1.alpha = 0.5f;
            _back2.alpha = 0.5f;
        }
        else
        {
            _back1.alpha = 1f;
            _back2.alpha = 1f;
        }
    }
}
