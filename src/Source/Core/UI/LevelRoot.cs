/*
 * Keeps the level's ordered list of blockings and decides which one is active. Awake resets
 * statistics, loads this object's mission data, announces the gameplay type and subscribes to
 * messenger events; OnDestroy unsubscribes from them. Start picks and initializes the blockings.
 * From then on, the private handlers match the subscribed messages: LoadingDoTap enables blocking
 * 0 and starts gameplay, and BlockingComplete decides whether the last blocking was reached.
 * ChangeBlocking runs a coroutine that switches to the next blocking, moves the player and waits
 * for PlayerFinishTransition before sending CurrentBlockingStarted. The static CurrentBlocking,
 * PrevBlocking and NextBlocking read the singleton's current index.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class LevelRoot : SingletonMonoBehaviour<LevelRoot>, ILevelRoot
{
    private bool _isGameplayStarted;
    /// <summary>
    /// List order is stage order. The existing list is passed into SelectBlockingsByNames and is
    /// kept as it is for the "Default" mission.
    /// </summary>
    public List<Blocking> _blockings;
    /// <summary>
    /// Starts at 0, so CurrentBlocking is the first blocking even before LoadingDoTap.
    /// </summary>
    private int _currentBlockingIndex;

    private MissionData _loadedMissionData;
    public MissionData LoadedMissionData
    {
        get
        {
            return _loadedMissionData;
        }
    }
	
    private LevelRootCoversController _coversController;
    public LevelRootCoversController CoversController
    {
        get
        {
            if (_coversController == null)
            {
                _coversController = base.gameObject.GetComponent<LevelRootCoversController>();
            }

            return _coversController;
        }
    }

    public EGamePlayType GameplayType
    {
        get
        {
            return LoadedMissionData != null ? LoadedMissionData.GameplayType : EGamePlayType.GAMEPLAY_NORMAL;
        }
    }
   
    /// <summary>
    /// Static, so the flag outlives any single level. Each TurnResetStatistic call flips it.
    /// </summary>
    private static bool _resetStatistic = true;
    public static void TurnResetStatistic()
    {
        _resetStatistic = !_resetStatistic;
    }
    public static bool IsResetStatistic()
    {
        return _resetStatistic;
    }

    protected override void Awake()
    {
        base.Awake();

        // Reset stats for tutorial etc
        if (MainSingleton.TutorialRoot == null)
        {
            GameStatistic.Reset();
        }
        else
        {
            // While a tutorial root exists, only these per-shot and kill counters are cleared, and
            // all other statistics carry over.
            GameStatistic.ResetValue("killed_human_enemies_headshots");
            GameStatistic.ResetValue("killed_human_enemies_chestshots");
            GameStatistic.ResetValue("killed_human_enemies_limbshots");
            GameStatistic.ResetValue("multi_kill");
            GameStatistic.ResetValue("killed_enemies_directhit");
        }
        _isGameplayStarted = false;

        PlayerRoot.Reset();

        // Must be loaded before GameplayType is read below and before Start calls InitBlockings,
        // which dereferences it.
        _loadedMissionData = Singleton<MissionsHelper>.Instance.GetMissionData(base.gameObject);
		
        GameMessenger.Send(GameMessenger.Messages.SetTypeGamePlay, GameplayType);

        // Each subscription here has a matching Unsubscribe in OnDestroy.
        GameMessenger.Subscribe(GameMessenger.Messages.ChangeBlocking, this);
        GameMessenger.Subscribe(GameMessenger.Messages.BlockingComplete, this);
        GameMessenger.Subscribe(GameMessenger.Messages.LoadingDoTap, this);
        GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerFinishTransition, this);

        if (base.gameObject.GetComponent<LevelCreator>() == null)
        {
            base.gameObject.AddComponent<LevelCreator>();
        }
    }
	
    private void Start()
    {
        // The cast keeps only the low 32 bits of the clock ticks as the seed.
        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;

        InitBlockings(false);
		
        if (NUIRoot.Exists && BackKeyManager.Instance != null)
        {
            BackKeyManager.Instance.SetUIReferenceCamera(NUIRoot.NUI.uiCamera.gameObject);
        }
    }
	
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (NUIRoot.Exists)
        {
            NUIRoot.NUI.CloseCurrentScreen();
        }

        _blockings = null;
        _isGameplayStarted = false;

        PlayerRoot.Reset();

        GameMessenger.Unsubscribe(GameMessenger.Messages.ChangeBlocking, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BlockingComplete, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.LoadingDoTap, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerFinishTransition, this);
    }

    private void SetEnableCurrentBlocking(int index)
    {
        // An out-of-range index is ignored and the current blocking stays enabled. When index
        // equals the current index, that blocking is disabled and then re-enabled.
        if (index < 0 || index >= _blockings.Count)
        {
            return;
        }

        _blockings[_currentBlockingIndex].SetEnable(false, true);
        _currentBlockingIndex = index;
        _blockings[_currentBlockingIndex].SetEnable(true, true);
    }
   
    public void InitBlockings(bool forDebug)
    {
        // Every scene blocking missing from the selected list is destroyed, and every kept
        // blocking starts disabled until it becomes current.
        if (LoadedMissionData.MissionName != "Default")
        {
            _blockings = LoadedMissionData.SelectBlockingsByNames(FindObjectsOfType<Blocking>(), forDebug, _blockings);
        }
        foreach (Blocking block in FindObjectsOfType<Blocking>())
        {
            if (!_blockings.Contains(block))
                LevelBuilderUtility.DestroySafe(block.gameObject);
            else
                block.SetEnable(false, false);
        }

        for (int i = 0; i < Blockings.Length; i++)
        {
            // Each blocking receives its position in the list as its index.
            Blockings[i].InitByLoadedMissionData(LoadedMissionData, i);
        }

        LoadedMissionData.GenerateText(_blockings.ToArray());
    }

    public IBlocking[] Blockings
    {
        // Builds a new array on every access, including each IsLastBlocking check.
        get { return _blockings.ConvertAll<IBlocking>(delegate(Blocking x) { return x; }).ToArray(); }
    }

    public static IBlocking CurrentBlocking
    {
        get
        {
            if (LevelRoot.Exists
                && LevelRoot.Instance._blockings != null
                && LevelRoot.Instance._currentBlockingIndex >= 0 && LevelRoot.Instance._currentBlockingIndex < LevelRoot.Instance._blockings.Count)
            {
                return LevelRoot.Instance._blockings[LevelRoot.Instance._currentBlockingIndex];
            }

            return null;
        }
    }

    /// <summary>
    /// At index 0 this returns null: the previous index is -1, which the type check rejects.
    /// </summary>
    public static IBlocking PrevBlocking
    {
        get
        {
            int index = LevelRoot.Instance.GetPrevIndexBlocking(LevelRoot.Instance._currentBlockingIndex);
            if (LevelRoot.Exists 
                && LevelRoot.Instance._blockings != null 
                && index >= 0 && index < LevelRoot.Instance._blockings.Count)
            {
                return LevelRoot.Instance._blockings[index];
            }

            return null;
        }
    }

    public static IBlocking NextBlocking
    {
        get
        {
            int index = LevelRoot.Instance.GetNextIndexBlocking(LevelRoot.Instance._currentBlockingIndex);
            if (LevelRoot.Exists 
                && LevelRoot.Instance._blockings != null
                && index >= 0 && index < LevelRoot.Instance._blockings.Count)
            {
                return LevelRoot.Instance._blockings[index];
            }

            return null;
        }
    }

    public bool IsLastBlocking
    {
        get
        {
            // With 3 blockings, this is true only at index 2.
            return _currentBlockingIndex == Blockings.Length - 1;
        }
    }

    public int CurrentBlockingIndex
    {
        get
        {
            return _currentBlockingIndex;
        }
    }

    public static bool IsGameplayStarted
    {
        get
        {
            return SingletonMonoBehaviour<LevelRoot>.Exists && SingletonMonoBehaviour<LevelRoot>.Instance._isGameplayStarted;
        }
    }
	
    /// <summary>
    /// Only the normal and sniper-vs-sniper types allow moving between blockings. Any other type
    /// yields -1, so there is no next or previous blocking and each completion counts as the last.
    /// </summary>
    private int CheckNextIndexBlockingByConstructedType(int stageIndex)
    {
        EGamePlayType testModeType = GameplayType;

        switch (testModeType)
        {
            case EGamePlayType.GAMEPLAY_NORMAL:
            case EGamePlayType.GAMEPLAY_SNIPER_VS_SNIPER:

                if (stageIndex < 0 || stageIndex >= _blockings.Count)
                {
                    return -1;
                }

                return stageIndex;
            default:

                return -1;
        }
    }
	
    private int GetNextIndexBlocking(int curBlockingIndex)
    {
        if (curBlockingIndex < 0 || curBlockingIndex >= _blockings.Count)
        {
            return -1;
        }

        // With 3 blockings at index 2, this becomes 3 and the check returns -1.
        curBlockingIndex++;

        return CheckNextIndexBlockingByConstructedType(curBlockingIndex);
    }
	
    private int GetPrevIndexBlocking(int curBlockingIndex)
    {
        if (curBlockingIndex < 0 || curBlockingIndex >= _blockings.Count)
        {
            return -1;
        }

        curBlockingIndex--;

        return CheckNextIndexBlockingByConstructedType(curBlockingIndex);
    }
	
    private void OnBlockingComplete()
    {
        // The next blocking having vantage points leaves the switch to ChangeBlocking. Otherwise,
        // LastBlockingComplete is sent unless one more blocking follows. For example, with
        // blockings 0 to 2 at index 1: if blocking 2 has no vantage points and nothing follows it,
        // LastBlockingComplete is sent.
        int index = GetNextIndexBlocking(_currentBlockingIndex);

        if (index != -1)
        {
            if (_blockings[index].GetPointsController().HasVantagePoints())
            {
                return;
            }

            if (GetNextIndexBlocking(index) != -1)
            {
                return;
            }
        }

        GameMessenger.Send(GameMessenger.Messages.LastBlockingComplete);
    }

    private void OnChangeBlocking()
    {
        int index = GetNextIndexBlocking(_currentBlockingIndex);
        // No switch happens when there is no next blocking or it has no vantage points.
        if (index < 0 || !_blockings[index].GetPointsController().HasVantagePoints())
        {
            return;
        }

        StartCoroutine(FadeAndRunSwitchBlocking(index));
    }

    /// <summary>
    /// Set when a switch starts and cleared by the PlayerFinishTransition message, which ends the
    /// wait loop in FadeAndRunSwitchBlocking.
    /// </summary>
    private bool _waitPlayerFromTranstion = false;
    private void OnPlayerFinishTransition()
    {
        _waitPlayerFromTranstion = false;
    }

    private IEnumerator FadeAndRunSwitchBlocking(int index)
    {
        GameInput.AllButtonsOff();

        // After the index moves forward, PrevBlocking is the blocking just left, which is stopped
        // below.
        SetEnableCurrentBlocking(index);
        _waitPlayerFromTranstion = true;
        PlayerRoot.StartTransition(_currentBlockingIndex);

        PrevBlocking.Stop();

        // ON_PRESTART blockings launch after the configured delay, while the player may still be
        // moving. OFF_PRESTART blockings launch in OnCurrentBlockingStarted instead.
        if (CurrentBlocking.GetParameters().PrestartType == PrestartType.ON_PRESTART)
        {
            // WAIT FOR TRANSITION
            yield return new WaitForSeconds(PlayerHelper.Config.DelayAfterBlockingComplete);
            CurrentBlocking.Launch();
        }

        // Polls once per frame until the transition message arrives.
        while (_waitPlayerFromTranstion)
        {
            yield return null;
        }

        // This object is itself subscribed to CurrentBlockingStarted, so OnCurrentBlockingStarted
        // handles it too.
        GameMessenger.Send(GameMessenger.Messages.CurrentBlockingStarted);
        GameMessenger.Send(GameMessenger.Messages.CurrentBlockingSwitched);
    }

    private void OnCurrentBlockingStarted()
    {
        if (CurrentBlocking.GetParameters().PrestartType == PrestartType.OFF_PRESTART)
        {
            CurrentBlocking.Launch();
        }

        StartCoroutine(TutorialRoot.WaitAndTryStartTriggerTutorial());
    }

    private void OnLoadingDoTap()
    {
        // The index already defaults to 0, so here blocking 0 is disabled and then re-enabled.
        SetEnableCurrentBlocking(0);
        _isGameplayStarted = true;
        GameMessenger.Send(GameMessenger.Messages.PlayerStartArriveToVP);
        GameMessenger.Send(GameMessenger.Messages.CurrentBlockingStarted);

        // On the first blocking, ON_PRESTART launches immediately, without the delay used when
        // switching.
        if (CurrentBlocking.GetParameters().PrestartType == PrestartType.ON_PRESTART)
        {
            CurrentBlocking.Launch();
        }

        GameMessenger.Send(GameMessenger.Messages.FirstBlockingStarted);
    }
}
