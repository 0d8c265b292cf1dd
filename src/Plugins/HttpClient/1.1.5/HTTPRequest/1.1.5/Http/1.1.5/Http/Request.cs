/*
 * Request progress states Waiting, Reading and Done; Waiting is 0 and the default.
 */
using UnityEngine;

namespace HTTP
{
	public enum RequestState {
		Waiting,
		Reading,
		Done,
	}
}
