using UnityEngine;

/// <summary>
/// The pause of the gameplay (tutorial steps, menus over a mission) and the time played in the current mission;
/// a level root holds it as a component (LevelBuilderUtility.InstantiateCommonPrefabs).
/// </summary>
public class GameplayTimeManager : MonoBehaviour
{
	public static bool IsGamePaused { get; private set; }

	public static float GameplayTime
	{
		get { return Time.timeSinceLevelLoad; }
	}

	public static void SetPauseGame(bool pause)
	{
		IsGamePaused = pause;
		if (pause)
		{
			TimeManager.Pause();
		}
		else
		{
			TimeManager.Resume();
		}
	}
}
