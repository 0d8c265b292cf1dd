using UnityEngine;

// One requirement of a mission in the requirement popups (prefab "RequirementWeaponInfoBlock"): its text
// ("TextLabel") in the requirement's colour, and the power of the player's weapon of that type ("PowerLabel").
public class UIRequirementWeaponInfoBlock : NUIElement
{
	private UILabel _textLabel;
	private UILabel _powerLabel;

	public void SetInfo(RequirementInfo info)
	{
		GetComponent<UILabel>(ref _textLabel, "TextLabel");
		TryGetComponent<UILabel>(ref _powerLabel, "PowerLabel");
		_textLabel.text = info.textDescr;
		_textLabel.color = info.color;
		if (_powerLabel != null)
			_powerLabel.text = Mathf.RoundToInt(info.currentWeaponPower).ToString();
	}
}
