/*
 * Contracts for checking a user-segment condition and announcing when it changes.
 */
using System;


public interface UserSegmentCondition
{
	bool Check();
}

public interface UserSegmentConditionChangeNotifier
{
	event Action<UserSegmentConditionChangeNotifier> ConditionChanged;
}
