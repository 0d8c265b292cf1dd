/*
 * Holds UI colors that can be set in the editor for buttons, stats and settings, and maps item
 * tiers onto the tiers array.
 */
using UnityEngine;

public class UIColors: MonoBehaviour
{
	public Color[] tiers;
	public Color energyColor = Color.cyan;
	public Color mainButtonNormal	= new Color(0.61960784313f, 0.61960784313f, 0.61960784313f, 1);
	public Color mainButtonPositive	= new Color(0.18431372549f, 0.52549019608f, 0.32549019608f, 1);
	public Color mainButtonNegative	= Color.red;
	public Color mainButtonDisabled	= new Color(0.61960784313f, 0.61960784313f, 0.61960784313f, 0.3f);
	public Color mainButtonMisc		= Color.yellow;
	public Color mainButtonSwap		= Color.blue;

	public Color statsPositive = new Color(0.4627451f, 0.9254902f, 0.54509807f, 1);
	public Color statsNegative = new Color(0.7921569f, 0.24313726f, 0.24705882f, 1);

	public Color settingKnobOn		= Color.red;
	public Color settingKnobOff		= Color.green;
	public Color settingSound		= Color.cyan;
	public Color settingMusic		= Color.green;
	public Color settingSensitivity	= Color.yellow;

	/// <summary>
	/// Negative tiers give fully transparent black; other tiers wrap around, so with 5 colors tier
	/// 7 uses index 2. An empty tiers array makes the modulo throw.
	/// </summary>
	public Color GetTierColor(int tier)
	{
		if (tier < 0)
			return new Color(0, 0, 0, 0);
		
		return tiers[tier % tiers.Length];
	}
}
