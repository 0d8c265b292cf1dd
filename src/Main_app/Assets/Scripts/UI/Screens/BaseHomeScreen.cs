/*
 * Base for home screens that opens the shared home overlay on activation and closes it on
 * deactivation, forwards back-button actions to that overlay, and plays come-in and come-out
 * animation groups around opening and closing.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseHomeScreen : NUIScreen
{
	protected HomeOverlay _homeOverlay;
	
	/// <summary>
	/// While true, activation skips opening the overlay, so the back-button methods become no-ops.
	/// </summary>
	public static bool prefetching = false;
	
	private UIAnimationList _comeInAnims = new UIAnimationList(20);
	private UIAnimationList _comeOutAnims = new UIAnimationList(20);
	
	protected BaseHomeScreen() {}
	
	protected virtual bool IsWithHomeOverlay()
	{
		return true;
	}
	
	public override void Close()
	{
		Remove(false);
	}
	
	//BackButtonAction Functions
	public System.Action GetLastBackAction()
	{
		return _homeOverlay != null ? _homeOverlay.lastBackButtonAction : null;
		
	}
	public System.Action GetBackButtonAction()
	{
		return _homeOverlay != null ? _homeOverlay.GetBackButtonAction() : null;
	}
	
	public void SetBackButtonAction(System.Action action)
	{
		if (_homeOverlay != null)
			_homeOverlay.SetBackButtonAction(action);
	}
	
	public void AddBackButtonAction(System.Action action)
	{
		if (_homeOverlay != null)
			_homeOverlay.AddBackButtonAction(action);
	}
	
	protected override void OnActivate()
	{
		if (IsWithHomeOverlay() && !prefetching) 
		{
			_homeOverlay = HomeOverlay.Open();
		}
		
		base.OnActivate();
	}
	
	protected override void OnDeactivate()
	{
		if (_homeOverlay != null)
		{
			_homeOverlay.Close();
			_homeOverlay = null;
		}
		
		base.OnDeactivate();
	}
	
	public void AddUIAnimation(UIAnimation anim)
	{
		// Ids match case-insensitively, and animations with any other id are ignored.
		if (anim.id.ToLower() == "comein")
		{
			_comeInAnims.Add(anim);
		}
		else if (anim.id.ToLower() == "comeout")
		{
			_comeOutAnims.Add(anim);
		}
	}
	
	public void AnimationOpen()
	{
		_comeInAnims.Play();
	}
	
	public void AnimationClose(System.Action deleg)
	{
		if (deleg == null)
			return;
		
		UIAnimation longestCloseAnim = _comeOutAnims.GetLongest();
		_comeInAnims.Stop();
		_comeOutAnims.Play();
		
		// The callback fires after the longest come-out animation's duration; a null callback
		// returns before any animation is played.
		StartCoroutine(DoEndDelegate(longestCloseAnim.duration, deleg));
	}
	
	private IEnumerator DoEndDelegate(float t, System.Action deleg)
	{
		yield return new WaitForSeconds(t);
		deleg();
	}
	
	protected override void OpenWindow()
	{
		base.OpenWindow();
		// Stopping the come-out group first keeps a pending close animation from running over the
		// come-in one.
		_comeOutAnims.Stop();
		_comeInAnims.Play();
	}

	public void GetMoneyTargetContext(CurrencyType targetType, MoneyTargetContext targetContext)
	{
		// There is no null check here, so this needs the overlay opened by OnActivate.
		_homeOverlay.GetMoneyTargetContext(targetType, targetContext);
	}
}
