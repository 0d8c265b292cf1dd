using UnityEngine;
using System;
using Loader = ResourcesHelpers.ResourceLoader;
using Object = UnityEngine.Object;

public abstract class AISpawner : DesignDummy
{
	
}
