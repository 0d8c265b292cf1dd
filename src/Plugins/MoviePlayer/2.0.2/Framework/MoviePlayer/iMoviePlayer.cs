/*
 * Declares a movie player that is started by file name with a skip flag and queried through
 * IsComplete.
 */
using UnityEngine;

namespace MoviePlayer
{
	public interface IMoviePlayer
	{
		void StartMovie (string filename, bool canSkip);
		void UpdateMovie ();
		void RenderMovie ();
		void FinishMovie ();
		bool IsComplete ();
	}
}
