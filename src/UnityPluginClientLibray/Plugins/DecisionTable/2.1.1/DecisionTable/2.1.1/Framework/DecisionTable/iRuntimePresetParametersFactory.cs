/*
 * Derives a string-keyed parameter dictionary from a source dictionary and DecisionTable options.
 */
using System.Collections.Generic;

namespace Zenmetor.DecisionTable
{
	public interface IRuntimePresetParametersFactory
	{
		Dictionary<string, object> Create (Dictionary<string, object> source, DecisionTable.Options options);
	}
}
