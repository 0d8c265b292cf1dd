/*
 * Base component for gameplay tree nodes that keeps an id-sorted list of named external slots and
 * binds each slot to an ExternalVariable object in the scene. Subclasses declare slots through
 * AddExternalIfNotExist, which also looks up default config data. OnCreate and OnSync ask the
 * parent RefsGameplayTreeCreator for standard variables for unbound slots, and remove variables
 * whose slots became hidden. UseExternals then feeds each bound value, in declaration order, to
 * SetExternalValue. Dummy references go to up to three input lists that subclasses expose, and
 * OnDrawGizmos stacks the bound variables and draws their labels inside a frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Element_Base : MonoBehaviour, IRefTarget
{
    /// <summary>
    /// One named input slot of a node: externalVar is a scene variable, screenplayExternalVar is an
    /// index into the creator's screenplay list (-1 means none), and priority is the order in which
    /// the slot was last declared.
    /// </summary>
    [Serializable]
    public class External : object
    {
        [HideInInspector]
        public string id;

        public bool visible;

        [HideInInspector]
        public ExternalVariable externalVar;

        [HideInInspector]
        public int screenplayExternalVar;

        [HideInInspector]
        public ExternalData externalData;

        [HideInInspector]
        public int priority;

        public External(string id)
        {
            this.externalVar = null;
            this.screenplayExternalVar = -1;
            this.id = id;
            this.visible = false;
        }
    }

    public SceneGameplayTreeCreator creator;
    [SerializeField]
    public List<Element_Base.External> externals = new List<Element_Base.External>();
    /// <summary>
    /// When set, OnDrawGizmos hides slot labels and keeps the frame at half-zoom width.
    /// </summary>
    public bool _minimized;
    public bool _visible = true;

    /// <summary>
    /// Declaration counter reset by Init; each AddExternalIfNotExist call takes the next value as
    /// that slot's priority.
    /// </summary>
    private int _counter;

    public bool IsVisible()
    {
        return this._visible;
    }

    /// <summary>
    /// Keeps externals sorted by id, so slot indexes shift when a new id is added; an existing slot
    /// with a bound but hidden variable is made visible again.
    /// </summary>
    protected void AddExternalIfNotExist(string id)
    {
        List<Element_Base.External> externals = this.externals;
        Element_Base.External external = externals.Find((Element_Base.External ex) => ex.id == id);
        if (external == null)
        {
            external = new Element_Base.External(id);
            this.externals.Add(external);
            List<Element_Base.External> externals2 = this.externals;
            externals2.Sort((Element_Base.External x, Element_Base.External y) => string.Compare(x.id, y.id));
            // Config data is looked up only for a new slot, matching both id and ShortName; it
            // stays null if no item matches.
            external.externalData = RefsGameplayTreeCreator.ExternalsConfig.items.Find((ExternalData item) => item.id == external.id && item.node == this.ShortName);
        }
        else if (external.externalVar != null && !external.visible)
        {
            external.visible = true;
        }
        // Priority is reassigned on every call, so declaring B then A after Init gives B 0 and A 1
        // regardless of sort position.
        external.priority = this._counter++;
    }

    public virtual void Init()
    {
        // Drops slots with no id or no bound scene variable, including slots that only use
        // screenplayExternalVar, so these must be declared again after Init.
        this.externals.RemoveAll((Element_Base.External e) => string.IsNullOrEmpty(e.id) || e.externalVar == null);
        this._counter = 0;
    }

    /// <summary>
    /// Subclasses return one of up to three generic reference lists; null means the node has no
    /// such input.
    /// </summary>
    public virtual object GetInputDummyList()
    {
        return null;
    }

    public virtual object GetInputDummyList2()
    {
        return null;
    }

    public virtual object GetInputDummyList3()
    {
        return null;
    }

    public List<GameObject> GetInputGameObjects()
    {
        return RefUtils.GetGameObjectsFromList(this.GetInputDummyList());
    }

    public List<T> GetInputMonobehs<T>() where T : MonoBehaviour
    {
        // Each GameObject maps to its component of type T; an object without one yields a null
        // entry.
        return RefUtils.GetGameObjectsFromList(this.GetInputDummyList()).ConvertAll<T>((GameObject x) => (T)((object)x.GetComponent(typeof(T))));
    }

    /// <summary>
    /// Returns null rather than an empty list when all three inputs are null; otherwise
    /// concatenates them in order 1, 2, 3.
    /// </summary>
    public List<GameObject> GetAllDummies()
    {
        if (this.GetInputDummyList() != null || this.GetInputDummyList2() != null || this.GetInputDummyList3() != null)
        {
            List<GameObject> list = new List<GameObject>();
            if (this.GetInputDummyList() != null)
            {
                list.AddRange(RefUtils.GetGameObjectsFromList(this.GetInputDummyList()));
            }
            if (this.GetInputDummyList2() != null)
            {
                list.AddRange(RefUtils.GetGameObjectsFromList(this.GetInputDummyList2()));
            }
            if (this.GetInputDummyList3() != null)
            {
                list.AddRange(RefUtils.GetGameObjectsFromList(this.GetInputDummyList3()));
            }
            return list;
        }
        return null;
    }

    public bool TryAddDummyRef(GameObject dummy)
    {
        // The list's first generic argument tells RefUtils which reference type to add; lists are
        // tried in order and the first that accepts stops the search, so the dummy joins at most
        // one list.
        Func<object, bool> func = (object list) => list != null && RefUtils.TryAddGameplayRef(list.GetType().GetGenericArguments()[0], dummy, list);
        return func(this.GetInputDummyList()) || func(this.GetInputDummyList2()) || func(this.GetInputDummyList3());
    }

    public bool TryRemoveDummyRef(GameObject dummy)
    {
        // Removal likewise stops at the first list that reports success.
        Func<object, bool> func = (object list) => list != null && RefUtils.TryRemoveGameplayRef(list.GetType().GetGenericArguments()[0], dummy, list);
        return func(this.GetInputDummyList()) || func(this.GetInputDummyList2()) || func(this.GetInputDummyList3());
    }

    /// <summary>
    /// Binds only into an empty, visible slot, and only if this node has not bound the variable to
    /// another slot; index must be in range for the list indexer.
    /// </summary>
    public bool TryAddExternalRef(ExternalVariable externalVar, int index)
    {
        if (this.externals[index].externalVar == null)
        {
            List<Element_Base.External> externals = this.externals;
            if (externals.Find((Element_Base.External e) => e.externalVar == externalVar) == null && this.externals[index].visible)
            {
                this.externals[index].externalVar = externalVar;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unbinds the first slot holding the variable; the slot and its visibility remain.
    /// </summary>
    public bool TryRemoveExternalRef(ExternalVariable externalVar)
    {
        List<Element_Base.External> externals = this.externals;
        Element_Base.External external = externals.Find((Element_Base.External e) => e.externalVar == externalVar);
        if (external != null)
        {
            external.externalVar = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Matches on the bound variable's id, not the slot id, and tolerates a null list or null
    /// entries.
    /// </summary>
    public bool HasExternalWithKey(string key)
    {
        List<Element_Base.External> externals = this.externals;
        return externals != null && externals.Find((Element_Base.External e) => e != null && e.externalVar != null && e.externalVar.id == key) != null;
    }

    /// <summary>
    /// Returns the id of the slot bound to a variable whose id equals key, or an empty string if
    /// none.
    /// </summary>
    public string GetExternalWithKey(string key)
    {
        if (this.externals != null)
        {
            List<Element_Base.External> externals = this.externals;
            Element_Base.External external = externals.Find((Element_Base.External e) => e != null && e.externalVar != null && e.externalVar.id == key);
            if (external != null)
            {
                return external.id;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Restacks the other bound variables around the moved one: with zoom 1 and the moved variable
    /// at index 1 of three, index 0 goes to its position plus (0,0,1) and index 2 to its position
    /// plus (0,0,-1).
    /// </summary>
    public void ExternalRefMoved(ExternalVariable externalVar)
    {
        List<Element_Base.External> externals = this.externals;
        // Unity's implicit bool conversion keeps only slots whose variable is assigned and not
        // destroyed.
        List<Element_Base.External> list = externals.FindAll((Element_Base.External e) => e.externalVar);
        int index = list.IndexOf(this.externals.Find((Element_Base.External e) => e.externalVar == externalVar));
        Vector3 a = externalVar.transform.position;
        for (int i = 0; i < list.Count; i++)
        {
            if (i != index)
            {
                list[i].externalVar.transform.position = a + Vector3.back * TreeVisuals.Instance.zoom * (float)(i - index);
            }
        }
    }

    public IEnumerator OrderStandartExternal(ExternalVariable externalVar)
    {
        yield return null;
        // Waits a frame, then looks for another bound variable already placed away from the
        // origin; the comparison uses the formatted string, so a position that rounds to the
        // origin at display precision counts as unplaced.
        Element_Base.External existing = this.externals.Find((Element_Base.External e) => e.externalVar && e.externalVar != externalVar && e.externalVar.transform.position.ToString() != "(0.0, 0.0, 0.0)");
        if (existing != null)
        {
            this.ExternalRefMoved(existing.externalVar);
        }
        else
        {
            // With nothing to align to, the new variable goes 3 units to the right of the node.
            externalVar.transform.position = base.transform.position + Vector3.right * 3f;
        }
        yield break;
    }

    protected virtual void SetExternalValue(string key, string value)
    {
    }

    public virtual void CheckExternalValue(string key, string value)
    {
    }

    /// <summary>
    /// Iterating a sorted copy keeps the loop valid even if SetExternalValue alters externals. A
    /// scene variable wins over a screenplay index, which is used only when the creator is a
    /// RefsGameplayTreeCreator; variables with an empty id or value are skipped.
    /// </summary>
    public virtual void UseExternals()
    {
        List<Element_Base.External> list = new List<Element_Base.External>(this.externals);
        list.Sort((Element_Base.External x, Element_Base.External y) => (x.priority <= y.priority) ? ((x.priority >= y.priority) ? 0 : -1) : 1);
        foreach (Element_Base.External variable in list)
        {
            if (variable == null)
            {
                continue;
            }
            IExternalVariable externalVariable = null;
            if (variable.externalVar)
            {
                externalVariable = variable.externalVar;
            }
            else if (variable.screenplayExternalVar != -1 && this.creator as RefsGameplayTreeCreator != null)
            {
                externalVariable = (this.creator as RefsGameplayTreeCreator)._screenplayExternalVariables[variable.screenplayExternalVar];
            }
            if (externalVariable != null)
            {
                if (!string.IsNullOrEmpty(externalVariable.GetId()))
                {
                    if (!string.IsNullOrEmpty(externalVariable.GetValue()))
                    {
                        this.SetExternalValue(variable.id, externalVariable.GetValue());
                    }
                }
            }
        }
    }

    public int GetExternalsCount()
    {
        return this.externals.Count;
    }

    /// <summary>
    /// Gives the text after the first underscore of the object name, e.g. "Cond_Timer" gives
    /// "Timer"; "A_B_C" gives only "B", and a name without an underscore is returned whole.
    /// </summary>
    private string ShortName
    {
        get
        {
            return (!base.name.Contains("_")) ? base.name : base.name.Split(new char[]
            {
                '_'
            })[1];
        }
    }

    /// <summary>
    /// Requests a standard variable for every unbound slot that has config data, visible or not;
    /// the parent object must carry a RefsGameplayTreeCreator.
    /// </summary>
    public virtual void OnCreate()
    {
        for (int i = 0; i < this.externals.Count; i++)
        {
            if (this.externals[i].externalVar == null && this.externals[i].externalData != null)
            {
                base.transform.parent.GetComponent<RefsGameplayTreeCreator>().TryAddStandartExternal(this.externals[i], this, true);
            }
        }
    }

    /// <summary>
    /// Visible unbound slots with config data get a standard variable, passing false where OnCreate
    /// passes true, while hidden slots that are still bound have their variable object destroyed a
    /// frame later.
    /// </summary>
    public void OnSync()
    {
        for (int i = 0; i < this.externals.Count; i++)
        {
            if (this.externals[i].externalVar == null && this.externals[i].visible && this.externals[i].externalData != null)
            {
                base.transform.parent.GetComponent<RefsGameplayTreeCreator>().TryAddStandartExternal(this.externals[i], this, false);
            }
            if (this.externals[i].externalVar != null && !this.externals[i].visible)
            {
                base.StartCoroutine(this.DestroyLater(this.externals[i].externalVar.gameObject));
            }
        }
    }

    /// <summary>
    /// Slots keep their references, which then compare equal to null under Unity's object rules.
    /// </summary>
    public void DestroyExternals()
    {
        for (int i = 0; i < this.externals.Count; i++)
        {
            if (this.externals[i].externalVar != null)
            {
                DestroyImmediate(this.externals[i].externalVar.gameObject);
            }
        }
    }

    private IEnumerator DestroyLater(GameObject go)
    {
        yield return null;
        DestroyImmediate(go);
        yield break;
    }

    /// <summary>
    /// Besides drawing, this fixes layout: each bound variable after the first is snapped exactly
    /// one zoom step back from the previous one.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        if (!this._visible)
        {
            return;
        }
        Bounds bounds = default(Bounds);
        Vector3 b = Vector3.zero;
        string text = string.Empty;
        for (int i = 0; i < this.externals.Count; i++)
        {
            if (!this.externals[i].externalVar)
            {
                continue;
            }
            // The first variable, or one that follows a variable at the world origin, is left
            // where it is.
            if (b != Vector3.zero && this.externals[i].externalVar.transform.position - b != Vector3.back * TreeVisuals.Instance.zoom)
            {
                this.externals[i].externalVar.transform.position = b + Vector3.back * TreeVisuals.Instance.zoom;
            }
            Vector3 position = this.externals[i].externalVar.transform.position;
            if (TreeVisuals.Instance.showExternals && !this._minimized)
            {
                text = this.externals[i].id + ": " + this.externals[i].externalVar.GetText();
                TreeVisuals.Instance.DrawText(position + (Vector3.right * 0.5f + Vector3.forward * 0.3f) * TreeVisuals.Instance.zoom, text, 6f * TreeVisuals.Instance.zoom, TextAnchor.MiddleLeft);
            }
            // The frame starts at the first variable and grows by half a zoom step on each side;
            // the right edge widens by 0.35 zoom per label character, so with zoom 1 a
            // 10-character label reaches 4 units right.
            if (bounds.center == Vector3.zero)
            {
                bounds.center = this.externals[i].externalVar.transform.position;
            }
            bounds.Encapsulate(position + Vector3.left * TreeVisuals.Instance.zoom / 2f);
            bounds.Encapsulate(position + Vector3.forward * TreeVisuals.Instance.zoom / 2f);
            bounds.Encapsulate(position + Vector3.back * TreeVisuals.Instance.zoom / 2f);
            bounds.Encapsulate(position + Vector3.right * ((!TreeVisuals.Instance.showExternals || this._minimized) ? (TreeVisuals.Instance.zoom / 2f) : ((0.5f + (float)text.Length * 0.35f) * TreeVisuals.Instance.zoom)));
            b = position;
        }
        // Frame and connecting line are drawn only when at least one bound variable widened the
        // bounds.
        if (bounds.size != Vector3.zero)
        {
            Gizmos.DrawWireCube(bounds.center, bounds.size);
            Gizmos.DrawLine(bounds.center + bounds.size.x * Vector3.left / 2f, base.transform.position);
        }
        TreeVisuals.Instance.DrawText(base.transform.position + 1.3f * Vector3.forward * TreeVisuals.Instance.zoom, this.ShortName, 6f * TreeVisuals.Instance.zoom, TextAnchor.LowerCenter);
    }
}
