using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Tells the player that an upgrade finished: upgrades that complete (GameMessenger.UpgradeComplete) wait here until
// the player is out of a mission and then open the upgrade-complete dialog, once each.
public class UpgradeCompleteNotifier
{
	private const float CheckPeriod = 1f;

	private readonly List<UpgradeManager.Upgrade> _pending = new List<UpgradeManager.Upgrade>();

	public UpgradeCompleteNotifier()
	{
		GameMessenger.Subscribe(GameMessenger.Messages.UpgradeComplete, this);
	}

	private void OnUpgradeComplete(UpgradeManager.Upgrade upgrade)
	{
		if (upgrade != null && !_pending.Contains(upgrade))
		{
			_pending.Add(upgrade);
		}
	}

	public IEnumerator StartPending()
	{
		while (true)
		{
			yield return new WaitForSeconds(CheckPeriod);
			if (_pending.Count > 0 && !LevelRoot.IsGameplayStarted)
			{
				UpgradeManager.Upgrade upgrade = _pending[0];
				_pending.RemoveAt(0);
				AnnoyingPopupsHelper.TryOpenUpgradeCompleteDlg(upgrade);
			}
		}
	}
}
