using UnityEngine;

// Скрипт, который добавляет поддержку скипов туториала
// Выключает повтор партиклов
// И запускает партикл, когда стоит на паузе - иначе он бы останавливался вообще
// Итого: он как бы идет в замороженном времени UI, но без включенных автоматом таймлайнов

public class ParticleSystemWithoutTimeScale : MonoBehaviour
{
	private float _lastTime = 0;

	private void Awake()
	{
		// Emits one burst equal to the emission rate, then turns off continuous emission so the
		// effect does not repeat. A rate of 30.7 emits 30 particles.
		if (particleSystem != null && particleSystem.enableEmission)
		{
			particleSystem.Emit((int)particleSystem.emissionRate);
			particleSystem.enableEmission = false;
			_lastTime = Time.realtimeSinceStartup;
		}
	}

	private void Update()
	{
		var currentTime = Time.realtimeSinceStartup;
		if (particleSystem != null && particleSystem.isPlaying && Mathf.Approximately(TimeManager.TimeScale, 0f))
		{
			// With time scale at zero, the effect is advanced by real elapsed time. Play keeps it
			// running instead of stopping.
			particleSystem.Simulate(currentTime - _lastTime, false, false);
			particleSystem.Play();
		}
		// Updated every frame, so each Simulate step covers just one frame.
		_lastTime = currentTime;
	}
}
