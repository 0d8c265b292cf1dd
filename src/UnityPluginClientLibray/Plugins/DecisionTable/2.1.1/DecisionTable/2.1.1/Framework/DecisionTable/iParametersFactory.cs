/*
 * Builds a string-keyed parameter dictionary from DecisionTable options.
 */
using System.Collections.Generic;

namespace Zenmetor.DecisionTable
{
	public interface IParametersFactory
	{
		Dictionary<string, object> Create (DecisionTable.Options options);
	}
}
