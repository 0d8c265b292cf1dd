/*
 * XML-mapped record for one downloadable-content entity: its id attribute plus lists of pack names
 * and dependency names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DynamicContent
{
	[Serializable]
	[XmlType(TypeName = "DLCEntity")]
	public sealed class DLCEntity
	{
		[XmlAttribute("Id")]
		public string id;

		[XmlArray("Packs")]
		[XmlArrayItem("Pack")]
		public List<string> packs;

		[XmlArray("Dependencies")]
		[XmlArrayItem("Dependency")]
		public List<string> dependencies;

		[NonSerialized] public const string DEFAULT_FILENAME = "Assets/Configs/XML/DLCEntities.xml~";

		[NonSerialized] public const string DEFAULT_FILENAME_BIN = "Assets/Configs/XML/DLCEntities.xml";

		/// <summary>
		/// The parameterless constructor, which XmlSerializer needs, passes null for id so the two
		/// lists are still created and never null after construction.
		/// </summary>
		public DLCEntity()
			: this(null)
		{
		}

		public DLCEntity(string id)
		{
			this.id = id;
			this.packs = new List<string>();
			this.dependencies = new List<string>();
		}
	}
}
