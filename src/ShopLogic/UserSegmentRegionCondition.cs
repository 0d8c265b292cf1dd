/*
 * Passes when the last unlocked region plus one reaches the required region; a last unlocked
 * region of 2 passes a requirement of 3.
 */
using UnityEngine;

public class UserSegmentRegionCondition :
    UserSegmentCondition
{
    int _region;

    public UserSegmentRegionCondition(int region)
    {
        _region = region;
    }

    public bool Check()
    {
        return MainSingleton.LevelProgression.GetLastUnlockedRegion() + 1 >= _region;
    }
}
