/*
 * Tutorial step that reports a final sniper-tag analytics outcome, stops the running tutorial, and
 * can start the next tutorial prefab.
 */
using UnityEngine;

public class TNode_FinishTutorial : TNode_Base
{
	public string nextPrefabName;

	public new static string GetName()
	{
		return "Tutorial Finish";
	}

	public override void Activate()
	{
		base.Activate();
		// A completed tagging step takes priority; failure is reported only after the main
		// tutorial and from one of the listed sniper-tag steps.
		if (TutorialRoot.IsTaggingCompleted())
		{
			GameAnalytics.TutorialStepCompleted("SNIPER_TAG_KILL");
		}
		else if (TutorialRoot.IsMainCompleted() && (GameStatisticAnalytics.TutorialStepName == "SNIPER_TAG" || GameStatisticAnalytics.TutorialStepName == "SNIPER_TAG_WRONG" || GameStatisticAnalytics.TutorialStepName == "SNIPER_TAG_ZOOM" || GameStatisticAnalytics.TutorialStepName == "SNIPER_TAG_WRONG_CONFIRM" || GameStatisticAnalytics.TutorialStepName == "SNIPER_TAG_RIGHT_CONFIRM"))
		{
			GameAnalytics.TutorialStepCompleted("SNIPER_TAG_FAIL");
		}
		MainSingleton.TutorialRoot.Stop();
		// An empty name ends the tutorial chain here.
		if (!string.IsNullOrEmpty(this.nextPrefabName))
		{
			TutorialRoot.CreateAndStart(this.nextPrefabName);
		}
	}
}
