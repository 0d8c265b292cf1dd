using UnityEngine;
using Xunit;

// The rules of the tutorial (a tutorial runs its tree to its end and leaves its flags in the save) and of the
// regions' stories (told once, and only when the region has one).
public class TutorialAndStoryTests
{
    public TutorialAndStoryTests()
    {
        MissionGame.NewPlayer();
    }

    [Fact]
    public void ATutorialRunsToItsEndAndKeepsItsFlagAfterARestart()
    {
        TutorialRoot.CreateAndStart(LevelBuilderUtility.TUTORIAL_FILE_NAMES[2]);
        MissionGame.Frames(5);

        Assert.Null(MainSingleton.TutorialRoot);
        Assert.Null(GameObject.Find("TutorialTagging"));
        Assert.True(TutorialRoot.IsTaggingCompleted());
        Assert.False(TutorialRoot.IsMainCompleted());

        MissionGame.Restart();
        Assert.True(TutorialRoot.IsTaggingCompleted());
    }

    [Fact]
    public void ATutorialWithoutItsPrefabDoesNotStart()
    {
        TutorialRoot.CreateAndStart("Assets/Resources/Prefabs/NoSuchTutorial.prefab");

        Assert.Null(MainSingleton.TutorialRoot);
    }

    [Fact]
    public void ARegionWithoutAStoryGoesStraightToWhatFollows()
    {
        bool followed = false;
        Storyline.TellText(new RegionData { RegionID = "Nowhere" }, () => followed = true);
        MissionGame.Frames(2);

        Assert.True(followed);
        Assert.Null(Object.FindObjectOfType<StorylineTextWindow>());
    }
}
