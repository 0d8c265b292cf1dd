/*
 * Drives the player health slider and its "current/max" text from a fraction of maximum health. It
 * maps HUD visibility states onto enabling the view and saves the accepted state, which the getter
 * returns. The armor setter takes a value but does nothing.
 */
using UnityEngine;

public class HUD_PlayerHealthBar : HUD_SimpleView
{
    private UISlider _playerHealthBar;

    private UILabel _playerHealthText;

    protected override void Create()
    {
        base.Create();

        // The background sprite becomes the base view's _sprite.
        Transform background = transform.FindChild("healthBar/background");
        _sprite = background.GetComponent<UISprite>();

        Transform healthBarTransform = transform.FindChild("healthBar");
        _playerHealthBar = healthBarTransform.GetComponent<UISlider>();
        if (_playerHealthBar)
        {
            _playerHealthBar.sliderValue = 1f;
        }

        Transform batteryTransform = transform.FindChild("healthBar/healthText");
        _playerHealthText = batteryTransform.GetComponent<UILabel>();
    }

    public void SetPlayerHealthPercentage(float healthPercentage)
    {
        if (!_playerHealthBar)
        {
            return;
        }

        _playerHealthBar.sliderValue = healthPercentage;
        if (MainSingleton.PlayerData.MaxHealth > 0)
        {
            // Both numbers round up: 0.333 of a 100 maximum shows 34/100.
            _playerHealthText.text = Mathf.CeilToInt(healthPercentage * MainSingleton.PlayerData.MaxHealth) + "/" + Mathf.CeilToInt(MainSingleton.PlayerData.MaxHealth);
        }
        else
        {
            // With no positive maximum, the text is cleared while the slider still moves.
            _playerHealthText.text = string.Empty;
        }
    }

    public void SetPlayerArmorPercentage(float armorPercentage)
    {
    }

    public override EHUDElementState Visibility
    {
        get
        {
            return GetVisibleState();
        }
        set
        {
            if (!CheckNewVisibleState(value))
            {
                return;
            }

            switch (value)
            {
                case EHUDElementState.Active:
                    SetEnable(true);
                    break;
                // Disabled keeps the element shown; only Hidden turns it off.
                case EHUDElementState.Disabled:
                    SetEnable(true);
                    break;
                case EHUDElementState.Hidden:
                    SetEnable(false);
                    break;
            }

            // Saved only after CheckNewVisibleState has accepted the state.
            SaveVisibleState(value);
        }
    }
}
