using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// The bar that names a region (its number and name) above the map and the story dialogs.
/// </summary>
public class RegionBar : MonoBehaviour
{
	private UILabel _nameLabel;
	private UILabel _numberLabel;

	private void Awake()
	{
		Util.TryGetComponent(this, ref _nameLabel, "NameLabel");
		Util.TryGetComponent(this, ref _numberLabel, "NumberLabel");
	}

	public void SetRegion(RegionData regionData)
	{
		if (regionData == null)
		{
			return;
		}
		if (_nameLabel != null)
		{
			_nameLabel.text = Strings.GetString(regionData.nameId);
		}
		if (_numberLabel != null)
		{
			_numberLabel.text = regionData.number.ToString();
		}
	}
}
