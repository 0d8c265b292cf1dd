/*
 * Contract for an object whose spawn start transform can be read and replaced.
 */
using UnityEngine;

public interface ISpawner
{
	Transform StartTransform { get; set; }
}
