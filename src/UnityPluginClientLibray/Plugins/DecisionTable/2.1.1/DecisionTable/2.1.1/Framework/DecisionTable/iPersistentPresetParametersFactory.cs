/*
 * Creates a string-keyed parameter dictionary without taking any input at all.
 */
using System.Collections.Generic;

namespace Zenmetor.DecisionTable
{
	public interface IPersistentPresetParametersFactory
	{
		Dictionary<string, object> Create ();
	}
}
