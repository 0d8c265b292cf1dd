using UnityEngine;

namespace MoviePlayer
{
	/// <summary>
	/// Plays a movie from StreamingAssets full screen through Unity's handheld player, which holds the game until the
	/// movie ends (or, when it can be skipped, until a tap).
	/// </summary>
	public class MoviePlayerAndroid : IMoviePlayer
	{
		private bool _complete;

		public void StartMovie(string filename, bool canSkip)
		{
			_complete = false;
			Handheld.PlayFullScreenMovie(filename, Color.black, canSkip ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden);
			_complete = true;
		}

		public void UpdateMovie()
		{
		}

		public void RenderMovie()
		{
		}

		public void FinishMovie()
		{
			_complete = true;
		}

		public bool IsComplete()
		{
			return _complete;
		}
	}
}
