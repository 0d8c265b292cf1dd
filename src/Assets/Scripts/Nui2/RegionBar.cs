using UnityEngine;

// The region's plate: its number ("NumberLabel") and name ("NameLabel").
public class RegionBar : MonoBehaviour
{
	private UILabel _numberLabel;
	private UILabel _nameLabel;

	public void SetRegion(RegionData region)
	{
		if (_numberLabel == null)
			_numberLabel = FindLabel("NumberLabel");
		if (_nameLabel == null)
			_nameLabel = FindLabel("NameLabel");
		if (region == null)
			return;
		if (_numberLabel != null)
			_numberLabel.text = region.number.ToString();
		if (_nameLabel != null)
			_nameLabel.text = region.Name;
	}

	UILabel FindLabel(string path)
	{
		Transform t = transform.Find(path);
		return t != null ? t.GetComponent<UILabel>() : null;
	}
}
