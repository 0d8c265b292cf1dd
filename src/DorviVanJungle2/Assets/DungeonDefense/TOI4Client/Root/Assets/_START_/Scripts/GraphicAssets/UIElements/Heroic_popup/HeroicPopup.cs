using System;
using UnityEngine;
using Zenmetor.Localization;

// The heroic event of the current region: its name, the time to its next reset, one slot per heroic mission (its
// reward, the ones done checked), the rules pages and a close button.
public class HeroicPopup : NUIPopup
{
	private UILabel _titleLabel;
	private UILabel _timerLabel;
	private Transform _slots;
	private HeroicPopupRules _rules;
	private UIBaseButton _closeButton;
	private HeroicEventProgressionInformation _progress;

	public float slotsSpacing = 260f;

	public static HeroicPopup Open()
	{
		return NUIWindow.Open<HeroicPopup>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<HeroicPopup>();
	}

	private void Awake()
	{
		GetComponent(ref _titleLabel, "Title");
		GetComponent(ref _timerLabel, "Timer");
		GetComponent(ref _slots, "Slots");
		GetComponent(ref _rules, "Rules");
		GetComponent(ref _closeButton, "CloseButton");
		_closeButton.onClick = Close;
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		if (BaseHomeScreen.prefetching)
			return;
		HeroicEventData eventData = MainSingleton.LevelProgression.GetCurrentHeroicEvent();
		_progress = MainSingleton.LevelProgression.GetCurrentHeroicEventProgressInfo();
		if (eventData == null)
		{
			_titleLabel.text = Strings.GetString("NO HEROIC EVENT");
			_timerLabel.text = string.Empty;
			return;
		}
		_titleLabel.text = Strings.GetString(eventData.Name);
		HeroicPopupSlot.ResetCounters();
		string[] missions = eventData.MissionsList ?? new string[0];
		for (int i = 0; i < missions.Length; i++)
		{
			MissionData mission = MainSingleton.LevelProgression.GetHeroicMission(missions[i], eventData.HeroicEventID);
			if (mission == null)
				continue;
			HeroicPopupSlot slot = AttachElement<HeroicPopupSlot>("HeroicPopupSlot", _slots);
			slot.cachedTransform.localPosition = new Vector3((i - (missions.Length - 1) * 0.5f) * slotsSpacing, 0f, 0f);
			slot.Init(i, mission, eventData, _progress ?? new HeroicEventProgressionInformation());
		}
		_rules.Init(eventData.Rules ?? new string[0], eventData.RulesHeaders ?? new string[0], eventData.RulesImages ?? new string[0],
			MainSingleton.LevelProgression.GetHeroicEventSuitIds(eventData.HeroicEventID));
		_rules.SelectPage(0);
		UpdateTimer();
	}

	protected override void OnDeactivate()
	{
		_rules.Close();
		base.OnDeactivate();
	}

	private void Update()
	{
		UpdateTimer();
	}

	private void UpdateTimer()
	{
		if (_progress == null || _timerLabel == null)
			return;
		TimeSpan left = _progress.GetTimeSpan();
		_timerLabel.text = Strings.GetStringFormat("RESETS IN {0}", string.Format("{0}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds));
	}
}
