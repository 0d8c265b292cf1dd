using System.Collections;
using UnityEngine;

/// <summary>
/// A scene's start script that initializes it step by step over frames, telling the loading screen how far it got.
/// </summary>
public class InitializationMonoBehaviour : MonoBehaviour
{
	protected int _initializationStepsCount = 10;
	private int _initializationStepsDone;

	protected virtual void Awake()
	{
		_initializationStepsDone = 0;
	}

	protected virtual void OnDestroy()
	{
	}

	protected IEnumerator WaitForDelay()
	{
		_initializationStepsDone++;
		yield return null;
	}

	protected float GetInitializationProgress()
	{
		return _initializationStepsCount > 0 ? Mathf.Clamp01((float)_initializationStepsDone / _initializationStepsCount) : 1f;
	}
}
