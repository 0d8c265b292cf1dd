/*
 * Test state that, whenever nothing is playing, starts the clip at _playingIndex with the set fade
 * and waits for its completion callback; Stop clears the flag so the next tick starts again.
 */
namespace Normandy.AIHuman
{
	internal class AIHumanState_TestAnimation : AIHumanState_Base
	{
		private bool _isPlaying;

		private int _playingIndex;

		public string[] animationNames = new string[1]
		{
			"fly3"
		};

		public float fadeLength = 0.3f;

		public override void Enter()
		{
		}

		public override void Exit()
		{
		}

		public override void Tick()
		{
			if (!_isPlaying)
			{
				_isPlaying = true;
				// With several names, the current one starts unfaded and the index advances, so
				// the faded start plays the next name: with a, b, c and index 0, a starts, then b
				// fades in.
				if (animationNames.Length > 1)
				{
					Beh.Model.StartAnimationTest(animationNames[_playingIndex], null, 0f);
					_playingIndex++;
					_playingIndex %= animationNames.Length;
				}
				Beh.Model.StartAnimationTest(animationNames[_playingIndex], delegate
				{
					_isPlaying = false;
				}, fadeLength);
			}
		}

		public void Stop()
		{
			_isPlaying = false;
		}

		public override string DebugString()
		{
			return "\nanimation: " + animationNames[_playingIndex];
		}
	}
}
