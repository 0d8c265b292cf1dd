/*
 * A singleton that turns level messages into a single ConditionMet message whenever the level
 * outcome changes. The message handlers only set flags. Update polls win, level loss and player
 * death in that priority and sends the first one that holds. It records which kind was sent, so
 * the same message is not repeated every frame. When the reported condition stops holding, the
 * record returns to NONE and a new report becomes possible.
 */
using System;
using UnityEngine;

public class WinLoseConditionChecker : SingletonMonoBehaviour<WinLoseConditionChecker>
{
    private bool _playerFallen;
    private ConditionReportedType _isConditionMetAndReported;
    private bool _isBlockingFailed;
    private bool _isLastBlockingComplete;
    private bool _isLevelFinished;

    public static bool IsLevelFinished
    {
        get
        {
            // Also true once a blocking has failed, even if the level never finished.
            if (SingletonMonoBehaviour<WinLoseConditionChecker>.Exists)
                return SingletonMonoBehaviour<WinLoseConditionChecker>.Instance._isLevelFinished || SingletonMonoBehaviour<WinLoseConditionChecker>.Instance.LoseLevelCondition();
            return false;
        }
    }

    public static bool IsLevelWin
    {
        get
        {
            if (SingletonMonoBehaviour<WinLoseConditionChecker>.Exists)
                return SingletonMonoBehaviour<WinLoseConditionChecker>.Instance.WinLevelCondition();
            return false;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _isConditionMetAndReported = ConditionReportedType.NONE;
        _isBlockingFailed = false;
        _isLevelFinished = false;
        GameMessenger.Subscribe(GameMessenger.Messages.LastBlockingComplete, this);
        GameMessenger.Subscribe(GameMessenger.Messages.BlockingFailed, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerFinishedRevive, this);
        GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerFallen, this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessenger.Unsubscribe(GameMessenger.Messages.LastBlockingComplete, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BlockingFailed, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerFinishedRevive, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerFallen, this);
    }

    public void Update()
    {
        if (_isConditionMetAndReported == ConditionReportedType.NONE)
        {
            if (WinLevelCondition())
            {
                _isConditionMetAndReported = ConditionReportedType.WIN_CONDITION;
                GameMessenger.Send(GameMessenger.Messages.ConditionMet, ResultConditionType.MissionWin);
            }
            else if (LoseLevelCondition())
            {
                _isConditionMetAndReported = ConditionReportedType.LEVEL_LOSE_CONDITION;
                GameMessenger.Send(GameMessenger.Messages.ConditionMet, ResultConditionType.MissionFailed);
            }
            else 
            {
                if (LoseCondition())
                {
                    _isConditionMetAndReported = ConditionReportedType.LOSE_CONDITION;
                    GameMessenger.Send(GameMessenger.Messages.ConditionMet, ResultConditionType.MissionFailedPlayerDead);
                }
            }
        }
        else if (!LoseCondition() && _isConditionMetAndReported == ConditionReportedType.LOSE_CONDITION || !WinLevelCondition() && _isConditionMetAndReported == ConditionReportedType.WIN_CONDITION || (!LoseLevelCondition() && _isConditionMetAndReported == ConditionReportedType.LEVEL_LOSE_CONDITION))
            _isConditionMetAndReported = ConditionReportedType.NONE;
    }

    public void OnLastBlockingComplete()
    {
        // If a result was already reported, finishing waits for OnPlayerFinishedRevive.
        if (_isConditionMetAndReported == ConditionReportedType.NONE)
            _isLevelFinished = true;
        _isLastBlockingComplete = true;
    }

    public void OnPlayerFinishedRevive()
    {
        if (_isLastBlockingComplete)
        {
            // Clearing the reported state lets the win be sent on the next Update.
            _isConditionMetAndReported = ConditionReportedType.NONE;
            _isLevelFinished = true;
        }
    }

    public void OnBlockingFailed()
    {
        _isBlockingFailed = true;
    }

    public void OnCurrentBlockingStarted()
    {
        // A newly started blocking cancels an earlier finish.
        _isLevelFinished = false;
    }

    public void OnPlayerFallen()
    {
        // Nothing shown clears this flag, so once the player has fallen, any hp of zero or less
        // counts as death.
        _playerFallen = true;
    }

    private bool WinLevelCondition()
    {
        // A win needs no failed blocking, the level marked finished and hp above zero.
        return !_isBlockingFailed && _isLevelFinished && GameStatistic.GetValueInt("hp_player") > 0;
    }

    private bool LoseLevelCondition()
    {
        return _isBlockingFailed;
    }

    private bool LoseCondition()
    {
        if (_playerFallen)
            return GameStatistic.GetValueInt("hp_player") <= 0;
        return false;
    }

    /// <summary>
    /// Records which kind of result was last reported; NONE means nothing is pending.
    /// </summary>
    private enum ConditionReportedType
    {
        NONE,
        WIN_CONDITION,
        LEVEL_LOSE_CONDITION,
        LOSE_CONDITION,
    }
}
