/*
 * Base condition node of the gameplay tree: FirstCheck applies bound externals, Check passes while
 * a player exists and is alive, and a yellow gizmo marks visible nodes.
 */
using UnityEngine;

public class Cond_Base : Element_Base, IActionCondition
{
    public Cond_Base()
    {
    }

    public static string GetName()
    {
        return "Empty Condition";
    }

    public static string GetIcon()
    {
        return null;
    }

    public virtual void FirstCheck()
    {
        this.UseExternals();
    }

    public virtual bool Check()
    {
        // Because of short-circuiting, IsAlive is read only after a PlayerRoot singleton has
        // registered in Awake.
        return SingletonMonoBehaviour<PlayerRoot>.Exists && PlayerRoot.IsAlive;
    }

    public virtual void Terminate()
    {
    }

    public void SetVisible(bool visible)
    {
        this._visible = visible;
    }

    protected override void OnDrawGizmos()
    {
        if (!this._visible)
        {
            return;
        }
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(base.transform.position, 0.3f * TreeVisuals.Instance.zoom);
        base.OnDrawGizmos();
    }
}
