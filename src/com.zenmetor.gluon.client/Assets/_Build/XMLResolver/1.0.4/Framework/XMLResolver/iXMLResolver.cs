/*
 * Maps input values through a rules string to a string-keyed output dictionary.
 */
using System.Collections.Generic;

namespace Zenmetor.XMLResolver
{
	public interface IXMLResolver
	{
		IDictionary<string, object> Resolve(IDictionary<string, object> inputValues, string rules);
	}
}
