/*
 * Declares a spawner type that inherits all behaviour from AISpawnObject unchanged.
 */
using UnityEngine;

public class AIDestructionSpawner : AISpawnObject
{
}
