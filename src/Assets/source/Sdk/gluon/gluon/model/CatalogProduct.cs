/*
 * Plain data holder for a store product: a name, a base price and a current price each paired with
 * its own currency string, raw bytes and an int sort position. ToString lists every field on its
 * own indented line.
 */
namespace zenmetor.Gluon
{
	public class CatalogProduct
	{
	    /// <summary>
	    /// The two prices carry separate currency strings, so base and current price may be in
	    /// different currencies. The constructor stores every argument as given, with no checks.
	    /// </summary>
	    public CatalogProduct(string name, int basePrice, string basePriceCurrency, int currentPrice, 
	    				string currentPriceCurrency, byte[] data, int customOrder)
	    {
	        this.name = name;
	        this.basePrice = basePrice;
	        this.basePriceCurrency = basePriceCurrency;
	        this.currentPrice = currentPrice;
	        this.currentPriceCurrency = currentPriceCurrency;
	        this.data = data;
	        this.customOrder = customOrder;
	    }

	    public CatalogProduct() { }

	    public string name { get; set; }

	    public int basePrice { get; set; }

	    public string basePriceCurrency { get; set; }

	    public int currentPrice { get; set; }

	    public string currentPriceCurrency { get; set; }

	    public byte[] data { get; set; }

	    public int customOrder { get; set; }

	    public override string ToString()
	    {
	        // data prints as its type name, System.Byte[], or as nothing when null, so its
	        // contents never appear in this text.
	        string output = "    name: " + name
	                        + @"
    basePrice: " + basePrice
	                        + @"
    basePriceCurrency: " + basePriceCurrency
	                        + @"
    currentPrice: " + currentPrice
	                        + @"
    currentPriceCurrency: " + currentPriceCurrency
	                        + @"
    data: " + data
	                        + @"
    customOrder: " + customOrder;
	        
	        return output;
	    }
	}
}
