/*
 * Request kinds; Open is 0 and is therefore the default value.
 */
namespace PlayHaven
{
	public enum RequestType
	{
		Open,
		Metadata,
		Content,
		Preload,
		CrossPromotionWidget
	}
}
