/*
 * Scene marker for a tree reference, drawn only as a gizmo. It shows a colored cross with a text
 * label, or a flat square when externalVariable is set. The cross color reflects the state of a
 * fire point found on the dummy object.
 */
using UnityEngine;

public class GameplayRef : GameplayElement
{
    public MonoBehaviour _dummiesOwner; 
    public GameObject _dummy;
    public Color      _color = new Color(1f, 0.4f, 0.4f);
    public string     _text = "?";

    public ExternalVariable externalVariable;   //it's conditional if not null!, so if it is not needed need to be set null obviously!
    [HideInInspector]
    public bool Visible = true;

    public GameObject Dummy{
        get{ return _dummy; }
        set{ _dummy = value; }
    }

    public void SetDummiesOwner(IRefsTreeCreator dummiesOwner)
    {
        // The interface is cast to MonoBehaviour so it can be stored in a serialized field; an
        // implementation that is not a MonoBehaviour throws InvalidCastException.
        _dummiesOwner = (MonoBehaviour)dummiesOwner;
    }

    public void TuneVisuals(Color color, string text)
    {
        _color = color;
        _text = text;
    }

    void OnDrawGizmos()
    {
        if (!Visible)
            return;

        Gizmos.color = _color;

        if(externalVariable)
        {
            Gizmos.DrawCube(transform.position, new Vector3(0.6f * TreeVisuals.Instance.zoom, 0.3f, 0.6f * TreeVisuals.Instance.zoom));
            return;
        }

        if(_dummy && _dummy.GetComponent<AIHumanFirePoint_Base>())
        {
            // Scales the color by 1 minus Temperature divided by FPOccupiedTemperature, alpha
            // included. Example: 0 keeps the full color, half the threshold halves it, and
            // reaching the threshold gives zero. An occupied point is drawn black.
            Gizmos.color *= (1 - _dummy.GetComponent<AIHumanFirePoint_Base>().Temperature/AIHivemind.Config.FPOccupiedTemperature);
            if(_dummy.GetComponent<AIHumanFirePoint_Base>().Occupier)
                Gizmos.color = Color.black;
        }

        // Two crossing boxes, scaled by zoom on x and z, form a plus sign. The label is placed
        // forward of it.
        Gizmos.DrawCube(transform.position, new Vector3(0.4f * TreeVisuals.Instance.zoom, 0.3f, 1.0f * TreeVisuals.Instance.zoom));
        Gizmos.DrawCube(transform.position, new Vector3(1.0f * TreeVisuals.Instance.zoom, 0.3f, 0.4f * TreeVisuals.Instance.zoom));
        TreeVisuals.Instance.DrawText(transform.position + 1.3f * Vector3.forward * TreeVisuals.Instance.zoom , _text, 6f * TreeVisuals.Instance.zoom);
    }
}
