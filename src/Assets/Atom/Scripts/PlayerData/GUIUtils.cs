public static class GUIUtils
{
	// An item that wears out (the armor) was equipped or taken off; gameId is the item's id.
	public delegate void OnDurabilityItemEquipChangedDelegate(string gameId);
}
