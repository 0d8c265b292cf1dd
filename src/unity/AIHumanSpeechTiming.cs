/*
 * Countdown that makes non-ally AI humans play a random enemy speech sound at their position. Init
 * must run before any update, and each line refills the delay from the hivemind's SpeechDelay.
 */
using UnityEngine;

public class AIHumanSpeechTiming
{
	internal float _nextSpeechDelay;

	private AIHumanBehaviour_Wrapper _beh;

	public void Init(AIHumanBehaviour_Wrapper beh)
	{
		_beh = beh;
		ResetSpeechTiming();
	}

	private void ResetSpeechTiming()
	{
		if (_beh.Hivemind != null)
		{
			_nextSpeechDelay = _beh.Hivemind.SpeechDelay;
		}
	}

	public void UpdateSpeechTiming()
	{
		if (!_beh.Ally)
		{
			_nextSpeechDelay -= Time.deltaTime;
			// Without a hivemind, the delay keeps falling below zero and nothing plays.
			if (_nextSpeechDelay <= 0f && LevelRoot.IsGameplayStarted && _beh.Hivemind != null)
			{
				MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ENEMY_RANDOM_SPEECH, _beh.transform.position);
				ResetSpeechTiming();
			}
		}
	}
}
