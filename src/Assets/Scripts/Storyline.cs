/*
 * Opens storyline windows: a one-time region text, a mission dialog, or a 3D mission objective.
 * The caller's action runs when the window closes, or at once when there is nothing to show. A
 * static counter tracks open windows; each open increments it and a per-window listener decrements
 * it on close, so active reports whether any is showing. Mission lookups use the pooled name for
 * GRIND missions and MissionName otherwise.
 */
using System;
using Zenmetor.Localization;
using UnityEngine;

public class Storyline
{
	/// <summary>
	/// Count of open storyline windows; changed only by the three open paths and OnClose.
	/// </summary>
	private static int _counter = 0;
	private class StorylineCloseListener
	{
		public Action action;
		public StorylineWindow storylineWindow;
		/// <summary>
		/// Unsubscribes itself before decrementing, so a later close event cannot reduce the
		/// counter twice; then runs the caller's action.
		/// </summary>
		public void OnClose()
		{
			storylineWindow.onClosed -= OnClose;
			Storyline._counter--;
			if(action != null)
			{
				action();
			}
		}
	}
	
	public static bool active
	{
		get
		{
			return _counter > 0;
		}
	}

	public static void TellText(RegionData regionData, Action actionOnClose)
	{
		// The region text shows at most once per region: a stored 1 under the region's key skips
		// it, and a null region is treated the same way.
		if(regionData == null || StorageHelper.ReadInt("Storyline.TellFor" + regionData.RegionID, 0) == 1)
		{
			if(actionOnClose != null)
			{
				actionOnClose();
			}
			return;
		}

		// The flag is written before the text check, so a region without text is also marked as
		// told.
		StorageManagerCached.WriteCached("Storyline.TellFor" + regionData.RegionID, 1);

		if(string.IsNullOrEmpty(regionData.storylineText) || string.IsNullOrEmpty(regionData.storylineHeader))
		{
			if(actionOnClose != null)
			{
				actionOnClose();
			}
			return;
		}
		var storylineWindow = StorylineTextWindow.Open();
		_counter++;

		var closeListener = new StorylineCloseListener();
		closeListener.action = actionOnClose;
		closeListener.storylineWindow = storylineWindow;

		// Assignment replaces any existing onClosed handler rather than adding to it.
		storylineWindow.onClosed = closeListener.OnClose;
		((StorylineTextWindow)storylineWindow).SetTexts(Strings.GetString(regionData.storylineText), Strings.GetString(regionData.storylineHeader));
	}

	/// <summary>
	/// Uses the same lookup as Show3DObjective, telling callers whether it would open a window.
	/// </summary>
	public static bool WillBeObjective(MissionData missionData)
	{
		var conf = Mission3DObjectivesConfig.LoadInstance();
		string missionname = (missionData.Class == MissionClass.GRIND) ? Singleton<MissionsHelper>.Instance.GetMissionNameInPool(missionData) : missionData.MissionName;

		Mission3DObjectiveData data = conf.items.Find(o => o.missionId == missionname);
		if(data != null && (!string.IsNullOrEmpty(data.rootName)))
		{
			return true;
		}		

		return false;
	}

	public static void ShowDialog(MissionData missionData, Action actionOnClose)
	{
		var regionData = Singleton<RegionsHelper>.Instance.GetRegionDataBySceneName(missionData.GetSceneName());

		// Heroic daily and elite missions use a null story id, so only entries with a null
		// missionId could match.
		string missionName = (missionData.Class != MissionClass.HEROIC_DAILY && missionData.Class != MissionClass.HEROIC_ELITE) ? ((missionData.Class == MissionClass.GRIND) ? Singleton<MissionsHelper>.Instance.GetMissionNameInPool(missionData) : missionData.MissionName) : null;
		ShowDialog(missionName, regionData, actionOnClose);
	}

	public static void ShowDialog(string storyId, RegionData regionData, Action actionOnClose)
	{
		var config = StorylineHelper.StorylineConf;
		// Every entry for the story id is passed to the dialog window, in config order.
		var storyData = config.items.FindAll(s => s.missionId == storyId);

		if(storyData.Count == 0 || regionData == null)
		{
			if(actionOnClose != null)
			{
				actionOnClose();
			}
			return;
		}

		var storylineWindow = StorylineDialogWindow.Open();
		_counter++;

		var closeListener = new StorylineCloseListener();
		closeListener.action = actionOnClose;
		closeListener.storylineWindow = storylineWindow;

		storylineWindow.onClosed = closeListener.OnClose;

		((StorylineDialogWindow)storylineWindow).SetList(storyData, regionData);
	}

	public static void Show3DObjective(MissionData missionData, Action actionOnClose)
	{
		// The objectives config is loaded again on each call.
		var conf = Mission3DObjectivesConfig.LoadInstance();
		string missionname = (missionData.Class == MissionClass.GRIND) ? Singleton<MissionsHelper>.Instance.GetMissionNameInPool(missionData) : missionData.MissionName;

		Mission3DObjectiveData data = conf.items.Find(o => o.missionId == missionname);
		if(data == null || string.IsNullOrEmpty(data.rootName))
		{
			if(actionOnClose != null)
			{
				actionOnClose();
			}
			return;
		}

		var storylineWindow = Mission3DObjectiveWindow.Open();
		_counter++;

		var closeListener = new StorylineCloseListener();
		closeListener.action = actionOnClose;
		closeListener.storylineWindow = storylineWindow;

		storylineWindow.onClosed = closeListener.OnClose;

		((Mission3DObjectiveWindow)storylineWindow).SetObjective(missionData, data);
	}
}
