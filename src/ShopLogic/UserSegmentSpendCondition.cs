/*
 * Passes once the player's total recorded spending in US cents reaches the limit, equality
 * included.
 */
using UnityEngine;

public class UserSegmentSpendCondition :
    UserSegmentCondition
{
    int _spendLimit;

    public UserSegmentSpendCondition(int spendLimit)
    {
        _spendLimit = spendLimit;
    }

    public bool Check()
    {
        return GameStatisticAnalytics.TotalMoneySpendInUSCent >= _spendLimit;
    }
}
