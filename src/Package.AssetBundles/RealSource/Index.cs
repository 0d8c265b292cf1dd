using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Zenmetor.AssetBundles
{
	// The index of a pack: its bundles (urls relative to the pack, "./name.unity3d") and the assets that each holds,
	// by full asset path. Stored as XML:
	// <Index><AssetBundles><AssetBundle><Urls><Url>./name.unity3d</Url></Urls>
	//   <Assets><Asset Filename="Assets/Configs/XML/X.xml" /></Assets></AssetBundle></AssetBundles></Index>
	[XmlRoot("Index")]
	public class Index
	{
		public class AssetBundle
		{
			public class Asset
			{
				[XmlAttribute("Filename")]
				public string m_filename;
			}

			[XmlArray("Urls"), XmlArrayItem("Url")]
			public string[] m_urls;

			[XmlArray("Assets"), XmlArrayItem("Asset")]
			public List<Asset> m_assets = new List<Asset>();
		}

		[XmlArray("AssetBundles"), XmlArrayItem("AssetBundle")]
		public List<AssetBundle> m_assetBundles = new List<AssetBundle>();

		public static Index LoadInstance(Stream stream)
		{
			return (Index)new XmlSerializer(typeof(Index)).Deserialize(stream);
		}
	}
}
