using System.Collections;
using UnityEngine;

/// <summary>
/// The running tutorial: a prefab whose children are a tree of tutorial nodes (TNode_*). It is launched when it is
/// created, processed every frame across scenes, and stopped by a TNode_FinishTutorial, which may start the next
/// one. The tutorial's flags (TNode_SetFlag) are kept in the save.
/// </summary>
public class TutorialRoot : RefsGameplayTreeCreator
{
	private const string SAVE_KEY_PREFIX = "Tutorial.";

	private TutorialHUD _hud;
	private bool _stopped;

	public IVisibleHUDElementTypeManager HUD
	{
		get
		{
			if (_hud == null)
			{
				_hud = TutorialHUD.Open();
			}
			return _hud;
		}
	}

	public static void CreateAndStart(string prefabName)
	{
		if (MainSingleton.TutorialRoot != null)
		{
			MainSingleton.TutorialRoot.Stop();
		}

		GameObject go = ResourcesManager.LoadAndInstantiateAsset<GameObject>(prefabName);
		if (go == null)
		{
			Debug.LogError("TutorialRoot: no tutorial " + prefabName);
			return;
		}
		go.name = System.IO.Path.GetFileNameWithoutExtension(prefabName);
		DontDestroyOnLoad(go);

		TutorialRoot root = go.GetComponent<TutorialRoot>();
		if (root == null)
		{
			root = go.AddComponent<TutorialRoot>();
		}
		MainSingleton.TutorialRoot = root;

		if (root.ActionTree != null)
		{
			root.ActionTree.SetVisible(true);
			root.ActionTree.Launch();
		}
	}

	public static IEnumerator WaitAndTryStartTriggerTutorial()
	{
		yield return null;

		if (MainSingleton.TutorialRoot != null || !IsMainCompleted() || IsTaggingCompleted())
		{
			yield break;
		}

		IBlocking blocking = LevelRoot.CurrentBlocking;
		if (blocking != null && blocking.GetParameters().TaggingType == TaggingType.TAGGING_SCOPE)
		{
			CreateAndStart(LevelBuilderUtility.TUTORIAL_FILE_NAMES[2]);
		}
	}

	public static void Restart()
	{
		if (MainSingleton.Exists && MainSingleton.TutorialRoot != null)
		{
			MainSingleton.TutorialRoot.Stop();
		}
	}

	public static void Save(string key)
	{
		StorageManagerCached.WriteCached(SAVE_KEY_PREFIX + key, GameStatistic.GetValueInt(key));
	}

	public static bool IsFirstCombatCompleted()
	{
		return IsFlagSaved(GameStatistic.TUTORIAL_COMBAT_1_COMPLETE);
	}

	public static bool IsMainCompleted()
	{
		return IsFlagSaved(GameStatistic.TUTORIAL_SHOP_COMPLETE);
	}

	public static bool IsAfterSecondCombatCompleted()
	{
		return IsFlagSaved(GameStatistic.TUTORIAL_COMBAT_2_COMPLETE);
	}

	public static bool IsTaggingCompleted()
	{
		return IsFlagSaved(GameStatistic.TUTORIAL_TAGGING_COMPLETE);
	}

	private static bool IsFlagSaved(string key)
	{
		return StorageHelper.ReadInt(SAVE_KEY_PREFIX + key) > 0;
	}

	public void Stop()
	{
		if (_stopped)
		{
			return;
		}
		_stopped = true;

		if (ActionTree != null)
		{
			ActionTree.Terminate();
		}
		if (_hud != null)
		{
			_hud.Close();
		}
		if (MainSingleton.Exists && MainSingleton.TutorialRoot == this)
		{
			MainSingleton.TutorialRoot = null;
		}
		Destroy(gameObject);
	}

	private void Update()
	{
		if (!_stopped && ActionTree != null)
		{
			ActionTree.Process();
		}
	}
}
