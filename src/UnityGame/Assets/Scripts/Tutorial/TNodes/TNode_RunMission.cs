/*
 * Tutorial step that picks a mission, switches the map to the brief view when outside gameplay,
 * and loads the mission after the region's story text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TNode_RunMission : TNode_Base
{
	public string missionName = "Default";

	public new static string GetName()
	{
		return "Tutorial Run Mission";
	}

	public override void Activate()
	{
		base.Activate();
		MissionData missionData = Singleton<MissionsHelper>.Instance.GetMissionDataByName(this.missionName, string.Empty);
		// "Default" scans mission classes 1 through 5 in the current region and takes the next
		// mission in the first class whose progress is below its mission count. With class 1 at 3
		// of 3 and class 2 at 1 of 4, it takes class 2's missionsData[1]. If no class has room,
		// the lookup by name stays.
		if (this.missionName == "Default")
		{
			for (int i = 1; i < 6; i++)
			{
				List<MissionData> missionsData = Singleton<MissionsHelper>.Instance.GetMissionsData(MainSingleton.PlayerData.CurrentRegion, (MissionClass)i, WeaponType.NONE);
				int classProgress = MainSingleton.LevelProgression.GetClassProgress(MainSingleton.PlayerData.CurrentRegion, (MissionClass)i, WeaponType.NONE);
				if (classProgress < missionsData.Count)
				{
					missionData = Singleton<MissionsHelper>.Instance.GetMissionDataByName(missionsData[classProgress].MissionName, string.Empty);
					break;
				}
			}
		}
		if (!LevelRoot.IsGameplayStarted)
		{
			MapFlowScript.GoToViewWithoutOpen(MapFlowScript.TypeView.Brief);
		}
		RegionData regionData = Singleton<RegionsHelper>.Instance.GetRegionDataBySceneName(missionData.GetSceneName());
		// Loading is deferred to the story callback, so the text is told first.
		Storyline.TellText(regionData, delegate()
		{
			Loading.LoadMission(missionData);
		});
	}
}
