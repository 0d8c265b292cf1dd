using System;
using System.Collections.Generic;

/// <summary>
/// Runs the online service's actions one after another. An action of a kind already queued is not run twice:
/// it finishes with the result of the one queued.
/// </summary>
public class ZenmetorOnActionQueue {
	
	private readonly List<ZenmetorOnAction> _actions    = new List<ZenmetorOnAction>();
	
	public void StartUniqueAction<T>(T action) where T : ZenmetorOnAction {
		foreach(ZenmetorOnAction queued in _actions) {
			if(queued.GetType() == action.GetType()) {
				queued.OnFinish                        += delegate(GameAction finished) {
					action.FinishWith(((ZenmetorOnAction)finished).Result);
				};
				return;
			}
		}
		_actions.Add(action);
		action.OnFinish                                += OnActionFinished;
		if(_actions.Count == 1) {
			action.Start();
		}
	}
	
	private void OnActionFinished(GameAction finished) {
		_actions.Remove((ZenmetorOnAction)finished);
		if(_actions.Count > 0 && _actions[0].actionState == ActionState.Created) {
			_actions[0].Start();
		}
	}
	
	public static void UnHandleAction<T>(ref T action, Action<GameAction> onFinish) where T : GameAction {
		if(action != null) {
			action.OnFinish                            -= onFinish;
			action                                      = null;
		}
	}
}
