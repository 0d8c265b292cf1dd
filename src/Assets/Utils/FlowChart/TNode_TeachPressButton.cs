/*
 * Pauses the game, hides or disables chosen HUD elements and waits for the player to use one given
 * button. It then clears the tutorial visuals, unpauses and reports a matching analytics step.
 * Activate sets up the wait, Update polls input each frame until the button fires, and Terminate
 * cancels a pending wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class TNode_TeachPressButton : TNode_ShowArrow
{
  public List<EHUDElementType> elementsToHide;
  public List<EHUDElementType> elementsToDisable;
  public bool pause = true;
  public bool clearAllHUDElementsListsBefore = false;
  public bool clearAllHUDElementsListsAfter = false;
  public GameInput.Buttons button;
  /// <summary>
  /// When true the button is checked with GetButtonPressed, otherwise with GetButtonDown.
  /// </summary>
  public bool needPressed = false;
  
  private bool _waitsButton;
  
  public static string GetName()
  {
    return "Tutorial Teach Press Button";
  }
  
  public override void Activate()
  {
    base.Activate();
    // This call also runs with false, so a node with pause off resumes a paused game.
    GameplayTimeManager.SetPauseGame(pause);
    if (clearAllHUDElementsListsBefore)
    {
      _hud.ClearAllHUDElementsLists();
    }
    // Both lists must be non-null; entries are added to any left by earlier nodes unless
    // clearAllHUDElementsListsBefore emptied them first.
    foreach (EHUDElementType ehud in elementsToHide)
    {
      _hud.HiddenHUDElements.Add(ehud);
    }
    foreach (EHUDElementType ehud in elementsToDisable)
    {
      _hud.DisabledHUDElements.Add(ehud);
    }
    HUD_Controller.Instance.MakeDirty();
    GameInput.AllButtonsOff();
    _waitsButton = true;
  }
  
  
  public override void Terminate()
  {
    base.Terminate();
    _waitsButton = false;
  }

  void Update()
  {
    if (_waitsButton)
    {
      if ((needPressed && GameInput.GetButtonPressed(button)) || (!needPressed && GameInput.GetButtonDown(button)))
      {
        _hud.HideMessage();
        _hud.HideArrow(0);
        _hud.HideFade();
        if (pause)
        {
          GameplayTimeManager.SetPauseGame(false);
        }     
        if (clearAllHUDElementsListsAfter)
        {
          _hud.ClearAllHUDElementsLists();
        }
		
		if(button == GameInput.Buttons.Cover)
		{
			if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TAPS_STAND_UP"))
			{
				GameAnalytics.TutorialStepCompleted("TAPS_STAND_UP");
			}
		}
		else if(button == GameInput.Buttons.Fire)
		{
			if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TAPS_FIRE"))
			{
				GameAnalytics.TutorialStepCompleted("TAPS_FIRE");
			}
		}
		else if(button == GameInput.Buttons.Scope)
		{
			if(GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TAPS_ZOOM"))
			{
				GameAnalytics.TutorialStepCompleted("TAPS_ZOOM");
			}
		}

        // Clearing the flag makes the reaction run once per activation.
        _waitsButton = false;
      }
    }
  }
}
