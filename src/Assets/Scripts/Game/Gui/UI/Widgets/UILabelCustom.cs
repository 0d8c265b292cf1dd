using UnityEngine;

// The game's label widget: a label that may draw with a material of its own (UIUtil.SetMaterial).
public class UILabelCustom : UILabel
{
	public Material overrideMaterial;

	public override Material material
	{
		get { return overrideMaterial != null ? overrideMaterial : base.material; }
		set { base.material = value; }
	}
}
