/*
 * Opens the support screen for the player's ZenmetorOn id. When the id is already known, Open goes
 * straight to HelpShiftHelper and returns null. Otherwise it shows the waiting popup and fetches
 * the id through a unique queued action. On finish it closes itself, unsubscribes, and opens
 * support or the no-network popup; OnDestroy also unsubscribes the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelShiftPopup : PleaseWaitPopup
{
	private GetPlayerIdAction _getPlayerIdAction;

	public static HelShiftPopup Open()
	{
		if (string.IsNullOrEmpty(MainSingleton.PlayerData.ZenmetorOnPlayerId))
		{
			return (HelShiftPopup)NUIWindow.Open<HelShiftPopup>();
		}
		HelpShiftHelper.Open(MainSingleton.PlayerData.ZenmetorOnPlayerId);
		return null;
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		_getPlayerIdAction = new GetPlayerIdAction();
		_getPlayerIdAction.OnFinish += Handle_GetPlayerIdOnFinish;
		ZenmetorOnHandler.Queue.StartUniqueAction(_getPlayerIdAction);
	}

	private void Handle_GetPlayerIdOnFinish(GameAction cmd)
	{
		Close();
		UnHandleAction();
		ZenmetorOnAction zenmetorOnAction = cmd as ZenmetorOnAction;
		if (zenmetorOnAction.Result.Success)
		{
			HelpShiftHelper.Open(MainSingleton.PlayerData.ZenmetorOnPlayerId);
		}
		else
		{
			MainSingleton.NUI.ShowNoNetworkPopup();
		}
	}

	private void UnHandleAction()
	{
		ZenmetorOnActionQueue.UnHandleAction(ref _getPlayerIdAction, Handle_GetPlayerIdOnFinish);
	}

	private void OnDestroy()
	{
		UnHandleAction();
	}
}
