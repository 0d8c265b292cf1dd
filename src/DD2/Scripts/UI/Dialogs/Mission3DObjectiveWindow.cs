/*
 * Story window for a mission objective: SetObjective stages the 3D scene through TuneRoot and
 * fills the objective and region labels from the mission data.
 */
using UnityEngine;
using Zenmetor.Localization;

public class Mission3DObjectiveWindow : SceneStorylineWindow
{
    private UILabel _campainLabel;
    private UILabel _objectiveLabel;

    public static Mission3DObjectiveWindow Open()
    {
        return NUIWindow.Open<Mission3DObjectiveWindow>();
    }

    public static bool IsOpened()
    {
        return NUIWindow.IsOpened<Mission3DObjectiveWindow>();
    }

    protected override void Awake()
    {
        base.Awake();

        GetComponent<UILabel>(ref _campainLabel, "Left/InfoPanel/Label");
        GetComponent<UILabel>(ref _objectiveLabel, "Left/ObjectiveLabel");
    }

    public void SetObjective(MissionData missionData, Mission3DObjectiveData objectiveData)
    {   
        if (!TuneRoot(objectiveData.rootName, objectiveData.targets, objectiveData.sitters))
        {
            // When the scene cannot be set up, the window closes the same way a tap would.
            OnPress(true);
        }
        
        _objectiveLabel.text = missionData.GetGeneratedText();
        _campainLabel.text = Strings.GetString(missionData.RegionID);
    }
}
