/*
 * Holds 23 float tuning values for a bullet-following camera, loaded from BulletCamera.xml through
 * LoadInstance and also streamed through FastSerializer via ISerializable. Each field maps to an
 * XML attribute with the same spelling, and attribute names are matched case-sensitively, so the
 * file must write CamHitOffsety with a lowercase y. The deserialization constructor and
 * GetObjectData walk the fields in the same order using ReadSingle and Write, and nothing else
 * ties a stored value to its field. Unlike the row types beside it, this class has no Clone.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

[Serializable]
public class BulletCameraConfig : ISerializable
{
	#region Fields

	[XmlAttribute("StartTransitionTime")]
	public float StartTransitionTime;

	[XmlAttribute("CamStartOffsetX")]
	public float CamStartOffsetX;

	[XmlAttribute("CamStartOffsetY")]
	public float CamStartOffsetY;

	[XmlAttribute("CamHitOffset2d")]
	public float CamHitOffset2d;

	[XmlAttribute("CamHitOffsety")]
	public float CamHitOffsety;

	[XmlAttribute("CamDieOffset2d")]
	public float CamDieOffset2d;

	[XmlAttribute("CamDieOffsety")]
	public float CamDieOffsety;

	[XmlAttribute("BulletSpeed")]
	public float BulletSpeed;

	[XmlAttribute("BulletRotateRate")]
	public float BulletRotateRate;

	[XmlAttribute("GameSpeedStart")]
	public float GameSpeedStart;

	[XmlAttribute("LookAheadDistStart")]
	public float LookAheadDistStart;

	[XmlAttribute("LookAheadDistEnd")]
	public float LookAheadDistEnd;

	[XmlAttribute("LookAheadTransitionTime")]
	public float LookAheadTransitionTime;

	[XmlAttribute("SpeedUpStartTime")]
	public float SpeedUpStartTime;

	[XmlAttribute("SpeedUpEndTime")]
	public float SpeedUpEndTime;

	[XmlAttribute("CharacterExtrudeDelay")]
	public float CharacterExtrudeDelay;

	[XmlAttribute("GameSpeedTravel")]
	public float GameSpeedTravel;

	[XmlAttribute("GameSpeedHit")]
	public float GameSpeedHit;

	[XmlAttribute("GameSpeedHitHoldTime")]
	public float GameSpeedHitHoldTime;

	[XmlAttribute("GameSpeedHitSpeedBackUpTime")]
	public float GameSpeedHitSpeedBackUpTime;

	[XmlAttribute("StartFov")]
	public float StartFov;

	[XmlAttribute("AnimalTargetSmoothSpeedLook")]
	public float AnimalTargetSmoothSpeedLook;

	[XmlAttribute("AnimalTargetSmoothSpeedPos")]
	public float AnimalTargetSmoothSpeedPos;

	#endregion


	#region Constructors And Destructor

	/// <summary>
	/// XmlSerializer needs this constructor. Every field starts at 0f until the XML supplies it, so
	/// a file without a StartFov attribute loads StartFov as 0.
	/// </summary>
	public BulletCameraConfig()
	{
	}

	/// <summary>
	/// All 23 values share the float type, so an ordering mistake throws nothing. Swapping the
	/// BulletSpeed and BulletRotateRate lines on one side alone would load a stored speed of 40 as
	/// the rotate rate, and the rotate rate as the speed.
	/// </summary>
	public BulletCameraConfig(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);

		StartTransitionTime             = reader.ReadSingle();
		CamStartOffsetX                 = reader.ReadSingle();
		CamStartOffsetY                 = reader.ReadSingle();
		CamHitOffset2d                  = reader.ReadSingle();
		CamHitOffsety                   = reader.ReadSingle();
		CamDieOffset2d                  = reader.ReadSingle();
		CamDieOffsety                   = reader.ReadSingle();
		BulletSpeed                     = reader.ReadSingle();
		BulletRotateRate                = reader.ReadSingle();
		GameSpeedStart                  = reader.ReadSingle();
		LookAheadDistStart              = reader.ReadSingle();
		LookAheadDistEnd                = reader.ReadSingle();
		LookAheadTransitionTime         = reader.ReadSingle();
		SpeedUpStartTime                = reader.ReadSingle();
		SpeedUpEndTime                  = reader.ReadSingle();
		CharacterExtrudeDelay           = reader.ReadSingle();
		GameSpeedTravel                 = reader.ReadSingle();
		GameSpeedHit                    = reader.ReadSingle();
		GameSpeedHitHoldTime            = reader.ReadSingle();
		GameSpeedHitSpeedBackUpTime     = reader.ReadSingle();
		StartFov                        = reader.ReadSingle();
		AnimalTargetSmoothSpeedLook     = reader.ReadSingle();
		AnimalTargetSmoothSpeedPos      = reader.ReadSingle();
	}

	#endregion


	/// <summary>
	/// Passes the fixed asset path to Utils.DeserializeObject and returns whatever it gives back.
	/// </summary>
	public static BulletCameraConfig LoadInstance()
	{
		return Utils.DeserializeObject<BulletCameraConfig>("Assets/Configs/XML/BulletCamera.xml");
	}


	#region ISerializable implementation

	/// <summary>
	/// Writes the values in declaration order, the same order the constructor reads them, then
	/// AddToInfo attaches the buffered data to info.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();

		writer.Write(StartTransitionTime);
		writer.Write(CamStartOffsetX);
		writer.Write(CamStartOffsetY);
		writer.Write(CamHitOffset2d);
		writer.Write(CamHitOffsety);
		writer.Write(CamDieOffset2d);
		writer.Write(CamDieOffsety);
		writer.Write(BulletSpeed);
		writer.Write(BulletRotateRate);
		writer.Write(GameSpeedStart);
		writer.Write(LookAheadDistStart);
		writer.Write(LookAheadDistEnd);
		writer.Write(LookAheadTransitionTime);
		writer.Write(SpeedUpStartTime);
		writer.Write(SpeedUpEndTime);
		writer.Write(CharacterExtrudeDelay);
		writer.Write(GameSpeedTravel);
		writer.Write(GameSpeedHit);
		writer.Write(GameSpeedHitHoldTime);
		writer.Write(GameSpeedHitSpeedBackUpTime);
		writer.Write(StartFov);
		writer.Write(AnimalTargetSmoothSpeedLook);
		writer.Write(AnimalTargetSmoothSpeedPos);

		writer.AddToInfo(info);
	}

	#endregion
}
