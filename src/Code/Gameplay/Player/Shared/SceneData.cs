using UnityEngine;

/// <summary>
/// Names the level that a scene holds (and the heroic event it is played for), for a level opened without the
/// loading screen.
/// </summary>
public class SceneData : MonoBehaviour
{
    public string LevelName = string.Empty;
    public string HeroicEventId = string.Empty;
}
