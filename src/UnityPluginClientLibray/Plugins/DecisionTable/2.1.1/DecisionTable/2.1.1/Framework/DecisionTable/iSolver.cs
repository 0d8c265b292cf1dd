/*
 * Evaluates a DecisionTable against object-valued parameters and produces string-to-string
 * results.
 */
using System.Collections.Generic;

namespace Zenmetor.DecisionTable
{
	public interface ISolver
	{
		Dictionary<string, string> Solve (DecisionTable decisionTable, Dictionary<string, object> parameters);
	}
}
