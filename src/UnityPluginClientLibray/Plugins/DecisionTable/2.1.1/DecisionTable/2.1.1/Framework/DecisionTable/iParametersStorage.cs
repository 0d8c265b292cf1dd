/*
 * Loads and saves a string-keyed parameter dictionary as a pair of calls.
 */
using System.Collections.Generic;

namespace Zenmetor.DecisionTable
{
	public interface IParametersStorage
	{
		Dictionary<string, object> Load ();
		void Save (Dictionary<string, object> parameters);
	}
}
