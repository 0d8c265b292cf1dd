// Part of the stand-in for Unity's Standard Assets (Water), written from the game's callers: the component only marks
// a water surface, which explosions and hit effects look for on what they hit; it draws no reflection or refraction.
using UnityEngine;

public class Water : MonoBehaviour
{
}
