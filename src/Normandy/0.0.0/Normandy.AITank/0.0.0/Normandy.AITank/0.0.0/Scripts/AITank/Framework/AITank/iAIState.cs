/*
 * Declares a state that keeps its own condition list through AddCondition and GetConditions,
 * reports a bool and an out next state from ProcessedConditions, and offers Init, Enter, Tick and
 * Exit hooks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Normandy.AITank
{
	public interface IAIState
	{
		string GetDebugName();
		int GetID();
		bool IsRoot();
		void Init(IContext context);
		IContext GetContext();
		void Enter();
		bool ProcessedConditions(out IAIState newState);
		void Tick();
		void Exit();
		void AddCondition(IAICondition newCondition);
		List<IAICondition> GetConditions();
		IViewer GetViewer();
	}
}
