using UnityEngine;

/// <summary>
/// The bone names of an armour part's skinned mesh, by the mesh's bone index: PlayerRoot maps the part's bone
/// weights onto the player model's bones by these names.
/// </summary>
public class BoneDictionary : MonoBehaviour
{
    public string[] Bones = new string[0];
}
