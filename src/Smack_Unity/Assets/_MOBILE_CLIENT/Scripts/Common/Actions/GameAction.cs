using System;

/// <summary>
/// A step of the game's work that starts, runs (often across frames or a network call) and finishes once,
/// telling OnFinish; then it is released.
/// </summary>
public class GameAction
{
	public event Action<GameAction> OnFinish;

	public ActionState actionState { get; private set; }

	public virtual void Start()
	{
		actionState = ActionState.Started;
	}

	protected void Finish()
	{
		if (actionState != ActionState.Started)
		{
			return;
		}
		actionState = ActionState.Finished;
		if (OnFinish != null)
		{
			OnFinish(this);
		}
		Release();
	}

	protected virtual void Release()
	{
		OnFinish = null;
		actionState = ActionState.Released;
	}
}
