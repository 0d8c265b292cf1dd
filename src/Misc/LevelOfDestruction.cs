/*
 * One damage stage for AIDestructionBehaviour. Once health falls to MinHealth, the named cover
 * part is hidden or the model is replaced, and IsDestroyed records that this happened.
 */
using UnityEngine;

[System.Serializable]
public class LevelOfDestruction
{
    public float MinHealth;
    public bool DoClearPart = true;
    public string CoverPartName;
    public bool DoReplaceModel;
    public GameObject ReplaceObject;
    private bool _isDestroyed;
    public bool IsDestroyed
    {
        get { return _isDestroyed; }
        set { _isDestroyed = value; }
    }

    public LevelOfDestruction()
    {
        IsDestroyed = false;
    }

}
