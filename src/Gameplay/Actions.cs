/*
 * Typed condition base over Cond_Base; Init does nothing and GetNode returns default(T) unless
 * overridden.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Cond_Base<T> :  Cond_Base, IActionCondition<T> where T : IActionNode
{
    public virtual void Init(T node)
    {

    }

    public virtual new T GetNode()
    {
        return default(T);
    }
}
