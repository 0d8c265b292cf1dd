/*
 * Shows up to three on-screen counters, one per distinct CounterName, collected from every
 * blocking in the level when the first blocking starts. Messenger notifications drive the state.
 * The first-blocking message rebuilds the name-to-counters map. The blocking-finished message
 * starts a coroutine that sets the fade flag, after a delay only for the last blocking. A blocking
 * switch cancels that coroutine and clears the flag. Each frame, Update sums done and total across
 * the counters sharing a name, fills labels in dictionary order, and disables any labels left
 * over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUD_Counters : HUD_Element
{
	/// <summary>
	/// While true, Update fills no labels, so the loop at its end disables all three.
	/// </summary>
	private bool fade;
	private List<UILabel> _labels = new List<UILabel>();
	/// <summary>
	/// Groups counters by CounterName; it is built in OnFirstBlockingStarted and read every frame.
	/// </summary>
	private Dictionary<string, List<Cond_BaseCounter>> _counters = new Dictionary<string, List<Cond_BaseCounter>>();

	private void Awake()
	{
		// The order of adding sets display order: the first group shown goes to counterHigh.
		_labels.Add(transform.FindChild("counterHigh").GetComponent<UILabel>());
		_labels.Add(transform.FindChild("counterMiddle").GetComponent<UILabel>());
		_labels.Add(transform.FindChild("counterLow").GetComponent<UILabel>());
		_labels.ForEach(x => x.enabled = false);

		// These three subscriptions must stay paired with the Unsubscribe calls in OnDestroy.
		GameMessenger.Subscribe(GameMessenger.Messages.FirstBlockingStarted, this);
		GameMessenger.Subscribe(GameMessenger.Messages.BlockingFinished, this);
		GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GameMessenger.Unsubscribe(GameMessenger.Messages.FirstBlockingStarted, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.BlockingFinished, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
	}

	private void OnFirstBlockingStarted()
	{
		List<Cond_BaseCounter> counters = new List<Cond_BaseCounter>();
		Array.ForEach(LevelRoot.Instance.Blockings, (IBlocking b) =>
		{
			counters.AddRange(b.CollectTreeElements<Cond_BaseCounter>());
		});
		_counters.Clear();
		foreach (Cond_BaseCounter counter in counters)
		{
			// Counters with the same name merge into one group; for example, two "Kills" counters
			// with n of 3 and 5 show a total of 8.
			if (_counters.ContainsKey(counter.CounterName))
			{
				_counters[counter.CounterName].Add(counter);
			}
			else
			{
				_counters.Add(counter.CounterName, new List<Cond_BaseCounter>() { counter});
			}
		}
	}

	private void Update()
	{
		if (_counters.Count == 0)
		{
			return;
		}
		int count = 0;

		if (!fade)
		{
			foreach (List<Cond_BaseCounter> counter in _counters.Values)
			{
				if (count >= _labels.Count)
				{
					break;
				}
				int done = 0;
				int total = 0;
				bool hasActive = false;
				// A counter adds to the sums only when showCounter is set and it is either global
				// or active in the hierarchy; the group is shown only if some member is active and
				// the total is positive.
				counter.ForEach(c =>
				{
					if (c.gameObject.activeInHierarchy)
					{
						hasActive = true;
					}
					if (c.showCounter)
					{
						if (c.globalCounter || c.gameObject.activeInHierarchy)
						{
							done += c.GetDone();
							total += c.n;
						}
					}
				});
				if (total == 0 || !hasActive)
				{
					continue;
				}
				_labels[count].enabled = true;
				// Colour and name come from the first counter in the group.
				_labels[count].color = counter[0].colorCounter;
				_labels[count].text = counter[0].CounterName + " " + done + "/" + total;
				count++;
			}
		}
		// Starts at count so labels not filled this frame are hidden; while fading, count is 0 and
		// every label goes dark.
		for (int i = count; i < _labels.Count; i++)
		{
			_labels[i].enabled = false;
		}
	}

	private void OnBlockingFinished()
	{
		StartCoroutine("WaitAndHideCounters");
	}

	public IEnumerator WaitAndHideCounters()
	{
		// Waits only when the finished blocking is the last one; otherwise the wait is zero
		// seconds.
		yield return new WaitForSeconds(LevelRoot.Instance.IsLastBlocking ? PlayerHelper.DelayAfterMissionComplete : 0f);
		fade = true;
	}

	private void OnCurrentBlockingSwitched()
	{
		// The name-based stop matches the name-based start in OnBlockingFinished.
		StopCoroutine("WaitAndHideCounters");
		fade = false;
	}

	public override EHUDElementState Visibility
	{
		set
		{
			if (!CheckNewVisibleState(value))
			{
				return;
			}

			switch (value)
			{
				case EHUDElementState.Active:
					SetEnable(true);
					break;
				case EHUDElementState.Disabled:
					SetEnable(true);
					break;
				case EHUDElementState.Hidden:
					SetEnable(false);
					break;
			}
		}
	}
}
