/*
 * An empty abstract subclass of DesignDummy that adds no members of its own.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public abstract class AISpawner : DesignDummy
{
	
}
