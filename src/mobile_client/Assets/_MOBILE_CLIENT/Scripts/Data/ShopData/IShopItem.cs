public interface IShopItem
{
	string id { get; }
	string name { get; }
	bool readyToShow { get; }
	void Purchase();
}
