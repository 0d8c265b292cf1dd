using UnityEngine;

// ReSharper disable once CheckNamespace
public class AIHuman3DObjective : DesignDummy
{
}
