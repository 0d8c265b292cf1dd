/*
 * Condition whose result is just the IsTrue flag, set by hand.
 */
using UnityEngine;

public class SampleCond_Manual : Cond_Base
{
    public bool IsTrue;

    public override bool Check()
    {
        return IsTrue;
    }
}
