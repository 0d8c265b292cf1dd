// The three currencies as the money counters name them: 1 soft (war cash), 2 hard (gold), 3 gems.
public enum CurrencyType
{
	CURRENCY_1,
	CURRENCY_2,
	CURRENCY_3
}
