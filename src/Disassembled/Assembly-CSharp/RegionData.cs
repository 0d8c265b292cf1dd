/*
 * Describes one region from config: text ids for localized strings, a 1-based number, and arrays
 * of packs and scenes. These fields are read from XML or through the FastSerializer path, which
 * uses one fixed field order. Non-serialized fields lazily cache the region's pack dependencies
 * and whether those packs are loaded. They also cache the flag and preload-image entries, found by
 * RegionID in RegionsHelper configs.
 */
using System;
using Zenmetor.Localization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using FastSerializer;

[Serializable]
public class RegionData : ISerializable
{
    [XmlAttributeAttribute("RegionID")]
    public string RegionID;

    [XmlAttributeAttribute("nameId")]
    public string nameId;

    [XmlAttributeAttribute("rightPanelDescId")]
    public string rightPanelDescId;

    [XmlAttributeAttribute("number")]
    public int number;

    [XmlArrayAttribute("Packs")]
    public string[] Packs;

    [XmlArrayAttribute("Scenes")]
    public string[] Scenes;

    [XmlArrayAttribute("ScenesToPack")]
    public string[] ScenesToPack;

    [XmlAttributeAttribute("datesDescId")]
    public string datesDescId;

    [XmlAttributeAttribute("storylineText")]
    public string storylineText;

    [XmlAttributeAttribute("storylineHeader")]
    public string storylineHeader;

    [XmlAttributeAttribute("mapViewTmpl")]
    public string mapViewTmpl;
        
    /// <summary>
    /// Runtime caches excluded from serialization. Clone copies them too, so a clone starts with
    /// the same cached values and shares the dependency list.
    /// </summary>
    [NonSerialized]
    private bool _cachedArePacksReady;
    [NonSerialized]
    private bool _cachedArePacksReadyOrLoaded;
    [NonSerialized]
    private IList<string> _cachedDependancies;
    [NonSerialized]
    private RegionFlag _regionFlag;
    [NonSerialized]
    private RegionPreloadImages _regionPreloadImages;

    private static string[] _emptyPacks = new string[] {};
    /// <summary>
    /// Caches only a true result: once the packs are found loaded the check is skipped, while a
    /// false result is recomputed on every call.
    /// </summary>
    public bool ArePacksForRegionReady()
    {
        if (!_cachedArePacksReady)
        {
            _cachedArePacksReady = AssetBundlePacksProvider.ArePacksAlreadyLoaded(
                AssetBundlePacksProvider.GetPackUrlsForPacks(GetDependancies()));
        }

        return _cachedArePacksReady;
    }

    public bool ArePacksForRegionReadyOrLoaded()
    {
        _cachedArePacksReadyOrLoaded = ArePacksForRegionReady();
        return _cachedArePacksReadyOrLoaded;
    }

    /// <summary>
    /// Computes the dependency list once and reuses it; a null result from RegionsHelper is
    /// requested again on the next call.
    /// </summary>
    public IList<string> GetDependancies()
    {
        if (_cachedDependancies == null)
        {
            _cachedDependancies = RegionsHelper.GetRegionDependancies(this);
        }

        return _cachedDependancies;
    }

    /// <summary>
    /// Zero-based position from the 1-based number, e.g. number 1 gives 0.
    /// </summary>
    [XmlIgnoreAttribute]
    public int Index { get { return number - 1; } }

	[XmlIgnoreAttribute]
	public string Name { get { return Strings.GetString(nameId); } }

	[XmlIgnoreAttribute]
    public string RightPanelDesc { get { return Strings.GetString(rightPanelDescId); } }

    /// <summary>
    /// Never returns null: a missing Packs array yields one shared empty array, which callers must
    /// not modify.
    /// </summary>
    [XmlIgnoreAttribute]
    public string[] CustomPacks { get { return Packs ?? _emptyPacks; } }

    /// <summary>
    /// Looked up on first access by matching regionId. When no entry matches, the cache stays null
    /// and the search repeats on the next read.
    /// </summary>
    [XmlIgnoreAttribute]
    public RegionFlag RegionFlag
    {
        get
        {
            if (_regionFlag == null)
            {
                _regionFlag = RegionsHelper.FlagsConfig.items.Find(f => f.regionId == RegionID);
            }

            return _regionFlag;
        }
    }

    /// <summary>
    /// Same lazy lookup as RegionFlag, against the preload images config.
    /// </summary>
    [XmlIgnoreAttribute]
    public RegionPreloadImages RegionPreloadImages
    {
        get
        {
            if (_regionPreloadImages == null)
            {
                _regionPreloadImages = RegionsHelper.PreloadImagesConfig.items.Find(f => f.regionId == RegionID);
            }

            return _regionPreloadImages;
        }
    }

    /// <summary>
    /// Shallow copy: the arrays and any cached dependency list are shared with the original.
    /// </summary>
    public RegionData Clone()
    {
        return (RegionData)MemberwiseClone();
    }

    public RegionData()
	{
	}
		
	/// <summary>
	/// Reads fields in exactly the order GetObjectData writes them, so any change to one must be
	/// mirrored in the other.
	/// </summary>
	public RegionData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader((System.Runtime.Serialization.SerializationInfo) info);			
		this.RegionID = reader.ReadString();			
		this.nameId = reader.ReadString();			
		this.rightPanelDescId = reader.ReadString();			
		this.number = reader.ReadInt32();			
		this.Packs = reader.ReadArray<string>();			
		this.Scenes = reader.ReadArray<string>();			
		this.ScenesToPack = reader.ReadArray<string>();			
		this.datesDescId = reader.ReadString();			
		this.storylineText = reader.ReadString();			
		this.storylineHeader = reader.ReadString();			
		this.mapViewTmpl = reader.ReadString();			
	}		
		
	public void GetObjectData(SerializationInfo info,StreamingContext context)
	{			
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(this.RegionID);			
		writer.Write(this.nameId);			
		writer.Write(this.rightPanelDescId);			
		writer.Write(this.number);			
		writer.Write(this.Packs);			
		writer.Write(this.Scenes);			
		writer.Write(this.ScenesToPack);			
		writer.Write(this.datesDescId);			
		writer.Write(this.storylineText);			
		writer.Write(this.storylineHeader);			
		writer.Write(this.mapViewTmpl);			
		writer.AddToInfo((System.Runtime.Serialization.SerializationInfo) info);
	}
}
