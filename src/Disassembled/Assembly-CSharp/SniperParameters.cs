/*
 * Stores thirteen float settings named for a sniper's hiding, revealing, shooting and waiting
 * times and speeds. They are read from XML attributes or through the FastSerializer path. Both the
 * binary constructor and GetObjectData handle all thirteen values in one fixed declaration order,
 * which must stay identical between them.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[System.Serializable]
public class SniperParameters : ISerializable
{
	/// <summary>
	/// Values are kept exactly as configured; the Min/Max pairs are not compared or reordered here.
	/// </summary>
	[XmlAttributeAttribute("MinHidingTime")]
	public float MinHidingTime;
	
	[XmlAttributeAttribute("MaxHidingTime")]
	public float MaxHidingTime;
	
	[XmlAttributeAttribute("SeekingTargetTime")]
	public float SeekingTargetTime;
	
	[XmlAttributeAttribute("MinRevealTime")]
	public float MinRevealTime;
	
	[XmlAttributeAttribute("MaxRevealTime")]
	public float MaxRevealTime;
	
	[XmlAttributeAttribute("MinShotDelay")]
	public float MinShotDelay;
	
	[XmlAttributeAttribute("MaxShotDelay")]
	public float MaxShotDelay;
	
	/// <summary>
	/// Stored and serialized as a float although it holds a count. Writing it as another type would
	/// shift every later value the constructor reads.
	/// </summary>
	[XmlAttributeAttribute("DifferentFirePointsCount")]
	public float DifferentFirePointsCount;
	
	[XmlAttributeAttribute("HideSpeed")]
	public float HideSpeed;
	
	[XmlAttributeAttribute("RevealSpeed")]
	public float RevealSpeed;
	
	[XmlAttributeAttribute("TheVeryFirstWait")]
	public float TheVeryFirstWait;
	
	[XmlAttributeAttribute("PostWaitSecondsMin")]
	public float PostWaitSecondsMin;
	
	[XmlAttributeAttribute("PostWaitSecondsMax")]
	public float PostWaitSecondsMax;
	
	public SniperParameters()
	{
	}
		
	/// <summary>
	/// Reads each value as a single-precision float in declaration order, matching the writes in
	/// GetObjectData.
	/// </summary>
	public SniperParameters(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader((System.Runtime.Serialization.SerializationInfo) info);			
		this.MinHidingTime = reader.ReadSingle();			
		this.MaxHidingTime = reader.ReadSingle();			
		this.SeekingTargetTime = reader.ReadSingle();			
		this.MinRevealTime = reader.ReadSingle();			
		this.MaxRevealTime = reader.ReadSingle();			
		this.MinShotDelay = reader.ReadSingle();			
		this.MaxShotDelay = reader.ReadSingle();			
		this.DifferentFirePointsCount = reader.ReadSingle();			
		this.HideSpeed = reader.ReadSingle();			
		this.RevealSpeed = reader.ReadSingle();			
		this.TheVeryFirstWait = reader.ReadSingle();			
		this.PostWaitSecondsMin = reader.ReadSingle();			
		this.PostWaitSecondsMax = reader.ReadSingle();			
	}		
		
	/// <summary>
	/// Writes the same thirteen floats in the order the constructor reads them, then stores the
	/// result in info through AddToInfo.
	/// </summary>
	public void GetObjectData(SerializationInfo info,StreamingContext context)
	{			
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(this.MinHidingTime);			
		writer.Write(this.MaxHidingTime);			
		writer.Write(this.SeekingTargetTime);			
		writer.Write(this.MinRevealTime);			
		writer.Write(this.MaxRevealTime);			
		writer.Write(this.MinShotDelay);			
		writer.Write(this.MaxShotDelay);			
		writer.Write(this.DifferentFirePointsCount);			
		writer.Write(this.HideSpeed);			
		writer.Write(this.RevealSpeed);			
		writer.Write(this.TheVeryFirstWait);			
		writer.Write(this.PostWaitSecondsMin);			
		writer.Write(this.PostWaitSecondsMax);			
		writer.AddToInfo((System.Runtime.Serialization.SerializationInfo) info);
	}
}
