using System.Collections.Generic;

// Which user segments the player is in. Membership is checked again whenever a notifier says a condition may have
// changed (an item received, an IAP bought, a region unlocked); a persistent override, when there is one, wins.
public class UsersSegmentation
{
	private readonly List<UserSegment> _segments;
	private readonly List<string> _activeSegmentIds = new List<string>();
	private readonly List<UserSegmentConditionChangeNotifier> _notifiers;

	public UsersSegmentation(UserSegmentsFactory factory)
	{
		_segments = factory.CreateSegments();
		_notifiers = factory.CreateNotifiers();
		foreach (UserSegmentConditionChangeNotifier notifier in _notifiers)
		{
			notifier.ConditionChanged += HandleConditionChanged;
		}
		Refresh();
	}

	public bool IsUserInSegment(string segmentId)
	{
		bool overridden;
		if (MainSingleton.UserSegmentationPersistentOverrides.TryGetOverride(segmentId, out overridden))
		{
			return overridden;
		}
		return _activeSegmentIds.Contains(segmentId);
	}

	private void HandleConditionChanged(UserSegmentConditionChangeNotifier notifier)
	{
		Refresh();
	}

	private void Refresh()
	{
		_activeSegmentIds.Clear();
		foreach (UserSegment segment in _segments)
		{
			if (segment.Check())
			{
				_activeSegmentIds.Add(segment.id);
			}
		}
	}
}
