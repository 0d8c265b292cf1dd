/*
 * Button that shows one of two logical states, each drawn by its own sprite. Create collects
 * sprites named state1 to state7, and SetIconCollection maps the two states onto sprite indices.
 * SetState hides every sprite and raises the mapped one to full alpha. Pressing the button dims
 * that sprite to half alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUD_SwitchButton : HUD_SimpleButton
{
	protected int _curState;

	protected int _curCollection;

	private const int MaxStates = 2;

	private List<StateInfo> _statesTotal = new List<StateInfo>();

	/// <summary>
	/// Holds the sprite index in _statesTotal for each logical state: collection 0 uses 0 and 1,
	/// and collection 1 uses 2 and 3.
	/// </summary>
	protected int[] _states = new int[2];

	protected override void Create()
	{
		this._statesTotal = new List<StateInfo>();
		for (int i = 1; i < 8; i++)
		{
			string name = "state" + i;
			UISprite uisprite = Utils.FindComponent<UISprite>(base.gameObject, name);
			// Missing names are skipped, so the indices close up: with only state1 and state3
			// present, state3 gets index 1.
			if (uisprite != null)
			{
				this._statesTotal.Add(new StateInfo
				{
					stateTr = uisprite
				});
			}
		}
		this._curState = -1;
		this._curCollection = -1;
		// _curState is -1 here, so this call only fills the mapping. No sprite shows until
		// SetState gets 0 or 1.
		this.SetIconCollection(0);
		base.Create();
	}

	public override EHUDElementState Visibility
	{
		get
		{
			return base.Visibility;
		}
		set
		{
			if (!base.CheckNewVisibleState(value))
			{
				return;
			}
			switch (value)
			{
			case EHUDElementState.Disabled:
				this.SetState(this._curState, false);
				this.SetEnable(true);
				this.SetEnableFirstText(true);
				base.UseDisabledMaterial = true;
				this.SendMessageButtonUp();
				this.Button.isDisabled = true;
				break;
			case EHUDElementState.Active:
				this.SetState(this._curState, false);
				this.SetEnable(true);
				this.SetEnableFirstText(true);
				base.UseDisabledMaterial = false;
				this.Button.isDisabled = false;
				break;
			case EHUDElementState.Hidden:
				this.SetEnable(false);
				this.SendMessageButtonUp();
				break;
			}
			base.SaveVisibleState(value);
		}
	}

	public void SetState(int state, bool wip)
	{
		if (state < 0 || state >= 2)
		{
			return;
		}
		// wip forces a redraw of the same state, which SetIconCollection needs after it changes
		// the mapping.
		if (this._curState == state && !wip)
		{
			return;
		}
		this.DisableStates();
		this._curState = state;
		int num = this._states[this._curState];
		// An index beyond the collected sprites leaves every sprite hidden.
		if (num >= 0 && num < this._statesTotal.Count)
		{
			this._statesTotal[num].stateTr.alpha = 1f;
		}
	}

	protected override void SetEnable(bool enable)
	{
		base.SetEnable(enable);
		if (enable)
		{
			this.SetState(this._curState, false);
		}
		else
		{
			this.DisableStates();
		}
	}

	public void SetFirstText(string text)
	{
	}

	public void SetEnableFirstText(bool enable)
	{
	}

	public void SetIconCollection(int i)
	{
		if (this._curCollection == i)
		{
			return;
		}
		this._curCollection = i;
		switch (i)
		{
		case 0:
			this._states[0] = 0;
			this._states[1] = 1;
			this.SetState(this._curState, true);
			break;
		case 1:
			this._states[0] = 2;
			this._states[1] = 3;
			this.SetState(this._curState, true);
			break;
		}
	}

	private void DisableStates()
	{
		foreach (StateInfo stateInfo in this._statesTotal)
		{
			if (stateInfo != null)
			{
				stateInfo.stateTr.alpha = 0f;
			}
		}
		// Resetting to -1 makes the next SetState with any valid state redraw.
		this._curState = -1;
	}

	protected override void Button_Press(bool pressed)
	{
		base.Button_Press(pressed);
		if (this._curState < 0 || this._curState >= 2)
		{
			return;
		}
		int num = this._states[this._curState];
		if (num < 0 || num >= this._statesTotal.Count)
		{
			return;
		}
		UISprite stateTr = this._statesTotal[num].stateTr;
		if (stateTr != null)
		{
			if (pressed)
			{
				stateTr.alpha = 0.5f;
			}
			else
			{
				stateTr.alpha = 1f;
			}
		}
	}
}
