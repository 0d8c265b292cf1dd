using System.Collections.Generic;
using System.Xml;

// Seasonal content (snow on the maps, a seasonal song, an armor shown instead of the player's): the entries of
// SeasonalContent.xml, one of which is active while the server's clock is inside its dates.
public class SeasonalContentManager
{
	private readonly List<SeasonalContentInfo> _contents = new List<SeasonalContentInfo>();

	public SeasonalContentManager()
	{
		XmlDocument document = Utils.LoadXMLConfig("Assets/Configs/XML/SeasonalContent.xml");
		if (document == null || document.DocumentElement == null)
		{
			return;
		}
		foreach (XmlNode node in document.DocumentElement.SelectNodes("content"))
		{
			SeasonalContentInfo info = new SeasonalContentInfo();
			info.Load(node);
			_contents.Add(info);
		}
	}

	public SeasonalContentInfo ActiveContent
	{
		get
		{
			return _contents.Find(info => info.IsActive(ServerTimeHelper.GetUtcTimeSafely()));
		}
	}
}
