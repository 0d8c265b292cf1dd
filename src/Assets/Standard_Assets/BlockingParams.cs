/*
 * Per-blocking settings for shadow volume, tagging type, prestart type, default weapon
 * (MACHINE_GUN) and target-name set ("default").
 */
using System.Xml.Serialization;

[System.Serializable]
public class BlockingParams {
    public ShadowVolume			ShadowVolume;
    public TaggingType			TaggingType;
	public PrestartType			PrestartType;
	public WeaponType			WeaponType					= WeaponType.MACHINE_GUN;
	public string				TargetNameSetID				= "default";
}
