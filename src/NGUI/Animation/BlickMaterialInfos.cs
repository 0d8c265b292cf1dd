using System.Collections.Generic;
using UnityEngine;

// The blick settings of every type (Resources "Data/BlickMaterialInfos").
public class BlickMaterialInfos : ScriptableObject
{
	public List<BlickMaterialInfo> _blickMaterialInfos = new List<BlickMaterialInfo>();
}
