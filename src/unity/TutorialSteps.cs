/*
 * Ordered table of tutorial step names, each with a level and a counter; a step's position in the
 * list is its progress order. Names map to indexes by linear search, and the other queries build
 * on that index. Neighbour lookups use the index plus or minus one. Completion is checked against
 * the index of the step GameStatisticAnalytics currently reports. An unknown name gives index -1:
 * the indexing methods then throw out of range, while the completion checks compare with it as a
 * number.
 */
using System.Collections.Generic;

public static class TutorialSteps
{
	/// <summary>
	/// Immutable record of one step; Counter equals Level unless the three-argument constructor
	/// sets it separately.
	/// </summary>
	private class TutorialStepData
	{
		public string Name
		{
			get;
			private set;
		}

		public int Level
		{
			get;
			private set;
		}

		public int Counter
		{
			get;
			private set;
		}

		/// <summary>
		/// Counter copies the level, so ("TAPS_ZOOM", 8) gives Level 8 and Counter 8.
		/// </summary>
		public TutorialStepData(string name, int level)
		{
			Name = name;
			Level = level;
			Counter = Level;
		}

		/// <summary>
		/// Used only for TUTORIAL_COMPLETED, which gets level 1 and counter 255.
		/// </summary>
		public TutorialStepData(string name, int level, int counter)
		{
			Name = name;
			Level = level;
			Counter = counter;
		}
	}

	/// <summary>
	/// Each constant holds the exact string stored as a Name in the table, and lookups compare
	/// against these strings.
	/// </summary>
	public const string TutorialStarted = "TUTORIAL_STARTED";

	public const string FirstMissionLoaded = "LOADING_1";

	public const string FirstMissionStarted = "TAPS_LOADING";

	public const string ArrowToStandUp = "ARROW_TO_STAND_UP";

	public const string TapToStandUp = "TAPS_STAND_UP";

	public const string SwipesToAim = "SWIPES_TO_AIM";

	public const string LocateMessage = "LOCATE_MESSAGE";

	public const string EnemyFound = "ENEMY_FOUND";

	public const string TapToZoom = "TAPS_ZOOM";

	public const string ArrowToFire = "ARROW_TO_FIRE";

	public const string TapToFire = "TAPS_FIRE";

	public const string EnemyIsSniped = "ENEMY_IS_SNIPED";

	public const string CameraTransition1Started = "CAMERA_1";

	public const string CameraTransition1Finished = "CAMERA_2";

	public const string KillAllMessage = "KILL_ALL_MESSAGE";

	public const string StandsUp = "STANDS_UP";

	public const string MachinegunShot = "MG_SHOT";

	public const string MachinegunEnemy1Killed = "ENEMY_IS_KILLED_1";

	public const string MachinegunEnemy2Killed = "ENEMY_IS_KILLED_2";

	public const string MachinegunEnemy3Killed = "ENEMY_IS_KILLED_3";

	public const string MachinegunEnemy4Killed = "ENEMY_IS_KILLED_4";

	public const string CameraTransition2Started = "CAMERA_3";

	public const string CameraTransition2Finished = "CAMERA_4";

	public const string DestroyTankMessage = "DESTROY_TANK_MESSAGE";

	public const string ShootsBazooka = "SHOOTS_BAZOOKA";

	public const string HitsTank = "HITS_TANK";

	public const string TankIsDestroyed = "TANK_IS_DESTROYED";

	public const string VictoryScreenAppears = "VICTORY";

	public const string TapToContinue = "TAPS_CONTINUE";

	public const string LoadingMetagamesStarted = "LOADING_2";

	public const string LoadingMetagamesFinished = "LOADING_3";

	public const string FirstStoreDialog = "FIRST_STORE_DIALOG";

	public const string TutorialOneTimeReward = "TUTORIAL_OT_REWARD";

	public const string TapToPacks = "TAPS_PACKS";

	public const string PurchaseMessage = "PURCHASE_MESSAGE";

	public const string TapToScreen = "TAPS_SCREEN";

	public const string PickPackMessage = "PICK_A_PACK_MESSAGE";

	public const string TapToPrice = "TAPS_PRICE";

	public const string ArrowToBack = "ARROW_TO_BACK";

	public const string TapToBack = "TAPS_BACK";

	public const string ArrowToMap = "ARROW_TO_MAP";

	public const string TapToMenuBattle = "TAPS_MENU_BATTLE";

	public const string MapMessage = "MAP";

	public const string TapToMap = "TAPS_MAP";

	public const string SelectLadderMessage = "SELECT_LADDER_MESSAGE";

	public const string TapToLadder = "TAPS_LADDER";

	public const string ArrowToBattle = "ARROW_TO_BATTLE";

	public const string TapToMapBattle = "TAPS_MAP_BATTLE";

	public const string SecondMissionLoadingStarted = "LOADING_4";

	public const string TutorialCompleted = "TUTORIAL_COMPLETED";

	public const string SniperTag = "SNIPER_TAG";

	public const string SniperTagWrong = "SNIPER_TAG_WRONG";

	public const string SniperTagZoom = "SNIPER_TAG_ZOOM";

	public const string SniperTagWrongConfirm = "SNIPER_TAG_WRONG_CONFIRM";

	public const string SniperTagRightConfirm = "SNIPER_TAG_RIGHT_CONFIRM";

	public const string SniperTagKill = "SNIPER_TAG_KILL";

	public const string SniperTagFail = "SNIPER_TAG_FAIL";

	/// <summary>
	/// List order sets each index. Up to LOADING_4, the level equals the index (0 to 48).
	/// TUTORIAL_COMPLETED then sits at index 49 with level 1 and counter 255, so each sniper-tag
	/// step's index is one above its level (SNIPER_TAG: index 50, level 49). Inserting or moving an
	/// entry shifts every later index, and with it the completion results.
	/// </summary>
	private static readonly List<TutorialStepData> _tutorialSteps = new List<TutorialStepData>
	{
		new TutorialStepData("TUTORIAL_STARTED", 0),
		new TutorialStepData("LOADING_1", 1),
		new TutorialStepData("TAPS_LOADING", 2),
		new TutorialStepData("ARROW_TO_STAND_UP", 3),
		new TutorialStepData("TAPS_STAND_UP", 4),
		new TutorialStepData("SWIPES_TO_AIM", 5),
		new TutorialStepData("LOCATE_MESSAGE", 6),
		new TutorialStepData("ENEMY_FOUND", 7),
		new TutorialStepData("TAPS_ZOOM", 8),
		new TutorialStepData("ARROW_TO_FIRE", 9),
		new TutorialStepData("TAPS_FIRE", 10),
		new TutorialStepData("ENEMY_IS_SNIPED", 11),
		new TutorialStepData("CAMERA_1", 12),
		new TutorialStepData("CAMERA_2", 13),
		new TutorialStepData("KILL_ALL_MESSAGE", 14),
		new TutorialStepData("STANDS_UP", 15),
		new TutorialStepData("MG_SHOT", 16),
		new TutorialStepData("ENEMY_IS_KILLED_1", 17),
		new TutorialStepData("ENEMY_IS_KILLED_2", 18),
		new TutorialStepData("ENEMY_IS_KILLED_3", 19),
		new TutorialStepData("ENEMY_IS_KILLED_4", 20),
		new TutorialStepData("CAMERA_3", 21),
		new TutorialStepData("CAMERA_4", 22),
		new TutorialStepData("DESTROY_TANK_MESSAGE", 23),
		new TutorialStepData("SHOOTS_BAZOOKA", 24),
		new TutorialStepData("HITS_TANK", 25),
		new TutorialStepData("TANK_IS_DESTROYED", 26),
		new TutorialStepData("VICTORY", 27),
		new TutorialStepData("TAPS_CONTINUE", 28),
		new TutorialStepData("LOADING_2", 29),
		new TutorialStepData("LOADING_3", 30),
		new TutorialStepData("FIRST_STORE_DIALOG", 31),
		new TutorialStepData("TUTORIAL_OT_REWARD", 32),
		new TutorialStepData("TAPS_PACKS", 33),
		new TutorialStepData("PURCHASE_MESSAGE", 34),
		new TutorialStepData("TAPS_SCREEN", 35),
		new TutorialStepData("PICK_A_PACK_MESSAGE", 36),
		new TutorialStepData("TAPS_PRICE", 37),
		new TutorialStepData("ARROW_TO_BACK", 38),
		new TutorialStepData("TAPS_BACK", 39),
		new TutorialStepData("ARROW_TO_MAP", 40),
		new TutorialStepData("TAPS_MENU_BATTLE", 41),
		new TutorialStepData("MAP", 42),
		new TutorialStepData("TAPS_MAP", 43),
		new TutorialStepData("SELECT_LADDER_MESSAGE", 44),
		new TutorialStepData("TAPS_LADDER", 45),
		new TutorialStepData("ARROW_TO_BATTLE", 46),
		new TutorialStepData("TAPS_MAP_BATTLE", 47),
		new TutorialStepData("LOADING_4", 48),
		new TutorialStepData("TUTORIAL_COMPLETED", 1, 255),
		new TutorialStepData("SNIPER_TAG", 49),
		new TutorialStepData("SNIPER_TAG_WRONG", 50),
		new TutorialStepData("SNIPER_TAG_ZOOM", 51),
		new TutorialStepData("SNIPER_TAG_WRONG_CONFIRM", 52),
		new TutorialStepData("SNIPER_TAG_RIGHT_CONFIRM", 53),
		new TutorialStepData("SNIPER_TAG_KILL", 54),
		new TutorialStepData("SNIPER_TAG_FAIL", 55)
	};

	/// <summary>
	/// Counts every entry, including TUTORIAL_COMPLETED and the sniper-tag steps: 57 for this
	/// table.
	/// </summary>
	public static int GetStepsCount()
	{
		return _tutorialSteps.Count;
	}

	/// <summary>
	/// An unknown name gives index -1, and the list indexer throws.
	/// </summary>
	public static int GetLevelForStep(string tutorialStep)
	{
		int indexForStep = GetIndexForStep(tutorialStep);
		return _tutorialSteps[indexForStep].Level;
	}

	public static int GetCounterForStep(string tutorialStep)
	{
		int indexForStep = GetIndexForStep(tutorialStep);
		return _tutorialSteps[indexForStep].Counter;
	}

	/// <summary>
	/// Ordinal, case-sensitive match through string ==; the first match wins, and -1 is returned
	/// when there is none.
	/// </summary>
	public static int GetIndexForStep(string tutorialStep)
	{
		return _tutorialSteps.FindIndex((TutorialStepData t) => t.Name == tutorialStep);
	}

	/// <summary>
	/// Any index outside 0 to Count - 1, including a negative one, throws.
	/// </summary>
	public static string GetStepForIndex(int stepIndex)
	{
		return _tutorialSteps[stepIndex].Name;
	}

	/// <summary>
	/// A step counts as completed when it sits at or before the current step, including the current
	/// step itself. With the current step TAPS_ZOOM (index 8), 8 gives true and 9 gives false. An
	/// unknown current name makes the bound -1, so no valid index counts.
	/// </summary>
	public static bool IsStepCompleted(int stepIndex)
	{
		int indexForStep = GetIndexForStep(GameStatisticAnalytics.TutorialStepName);
		return stepIndex <= indexForStep;
	}

	/// <summary>
	/// No wrap-around: SNIPER_TAG_FAIL, the last entry, throws. An unknown name becomes index 0 and
	/// returns TUTORIAL_STARTED. LOADING_4 is followed by TUTORIAL_COMPLETED.
	/// </summary>
	public static string GetNexStep(string tutorialStep)
	{
		int indexForStep = GetIndexForStep(tutorialStep);
		return _tutorialSteps[indexForStep + 1].Name;
	}

	/// <summary>
	/// The first step and unknown names (index -1 - 1 = -2) both throw.
	/// </summary>
	public static string GetPreviousStep(string tutorialStep)
	{
		int indexForStep = GetIndexForStep(tutorialStep);
		return _tutorialSteps[indexForStep - 1].Name;
	}

	/// <summary>
	/// For the first step the index is -1, which is never above the current index (at least -1), so
	/// this is always true; an unknown name gives -2 and is likewise true.
	/// </summary>
	public static bool IsPreviousStepCompleted(string tutorialStep)
	{
		int stepIndex = GetIndexForStep(tutorialStep) - 1;
		return IsStepCompleted(stepIndex);
	}

	/// <summary>
	/// An unknown name gives -1, which reads as completed whatever the current step is.
	/// </summary>
	public static bool IsStepCompleted(string tutorialStep)
	{
		int indexForStep = GetIndexForStep(tutorialStep);
		return IsStepCompleted(indexForStep);
	}
}
