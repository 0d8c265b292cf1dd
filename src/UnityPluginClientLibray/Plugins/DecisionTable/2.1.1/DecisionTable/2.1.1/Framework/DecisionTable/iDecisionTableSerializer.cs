/*
 * Reads a DecisionTable from a stream and writes one to a stream.
 */
using System.IO;

namespace Zenmetor.DecisionTable
{
	public interface IDecisionTableSerializer
	{
		DecisionTable Deserialize (Stream stream);

		void Serialize (Stream stream, DecisionTable decisionTable);
	}
}
