/*
 * Plays a movie on a temporary game object. PlayMovie creates the object and fills in the
 * filename, skip flag and callback. Start launches a coroutine that waits twelve end-of-frame
 * yields before starting playback. Update then polls the player each frame until it reports
 * completion, which destroys the object and runs the callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MoviePlayer
{
    public class MoviePlayer : MonoBehaviour
	{
		private const string GAME_OBJECT_NAME = "MoviePlayer";
		private const int MOVIE_DELAY_FRAMES_COUNT = 12;
		private string _filename;
		private bool _canSkip;
		private Action _onPlayedDelegate;
		private IMoviePlayer _player;
		private bool _movieStarted;

		public static void PlayMovie(string filename, bool canSkip, Action onPlayedDelegate)
		{
			MoviePlayer moviePlayer = new GameObject("MoviePlayer").AddComponent<MoviePlayer>();
			moviePlayer._filename = filename;
			moviePlayer._canSkip = canSkip;
			moviePlayer._onPlayedDelegate = onPlayedDelegate;
		}

		private void Awake()
		{
			// Unity runs Awake inside AddComponent, before PlayMovie assigns the fields, so only
			// field-independent setup can happen here.
			_player = new MoviePlayerAndroid();
		}

		private void Start()
		{
			// Start runs on a later frame than AddComponent, so the fields set by PlayMovie are
			// already in place when the coroutine reads them.
			StartCoroutine(PlayerStartDelayed());
		}

		private void Update()
		{
			if (_movieStarted)
			{
				_player.UpdateMovie();
				if (_player.IsComplete())
				{
					PlayerFinish();
				}
			}
		}

		private IEnumerator PlayerStartDelayed()
		{
			for (int i = 0; i < 12; i++)
			{
				yield return new WaitForEndOfFrame();
			}
			_player.StartMovie(_filename, _canSkip);
			_movieStarted = true;
		}

		private void PlayerFinish()
		{
			_player.FinishMovie();
			UnityEngine.Object.Destroy(base.gameObject);
			if (_onPlayedDelegate != null)
			{
				_onPlayedDelegate();
			}
		}
	}
}
