/*
 * Holds Tesla weapon settings, read either from XML attributes or through FastSerializer's binary
 * path. GetObjectData writes every field to one writer, and the special constructor reads them
 * back in the same order. The two sequences must stay in step, because values are matched by
 * position alone. As additional data it reports the STUN type and supplies a TeslaAffector for an
 * AI object.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using FastSerializer;

/// <summary>
/// Implementing ISerializable makes .NET serialization call GetObjectData and the
/// (SerializationInfo, StreamingContext) constructor instead of reflecting over fields.
/// </summary>
[Serializable]
public class WeaponTeslaData : ISerializable, IAdditionalData
{
    /// <summary>
    /// Each XmlAttribute maps its field to an attribute with the same name in the weapon's XML.
    /// </summary>
    [XmlAttribute("MaxBounceTargets")]
    public int MaxBounceTargets;

    [XmlAttribute("StunChance")]
    public float StunChance;

    [XmlAttribute("StunDamage")]
    public float StunDamage;

    [XmlAttribute("StunDuration")]
    public float StunDuration;

    [XmlAttribute("BounceRadius")]
    public float BounceRadius;

    [XmlAttribute("DamageMaxHoldTime")]
    public float DamageMaxHoldTime;

    [XmlAttribute("Lockdown")]
    public bool Lockdown;
    
    [XmlAttribute("ExplosionChance")]
    public float ExplosionChance;

    [XmlAttribute("ExplosionDamage")]
    public float ExplosionDamage;
    
    [XmlAttribute("ExplosionRadius")]
    public float ExplosionRadius;
    
    [XmlAttribute("BounceSpawnChance")]
    public float BounceSpawnChance;
    
    [XmlAttribute("IsLoopedAnimation")]
    public bool IsLoopedAnimation;
    
    [XmlAttribute("BounceDamagePercent")]
    public float BounceDamagePercent;
    
    [XmlAttribute("BounceStun")]
    public bool BounceStun;

    [XmlAttribute("MaxTimeChain")]
    public float MaxTimeChain;
    
    [XmlAttribute("TimeOutChain")]
    public float TimeOutChain;

    /// <summary>
    /// Reads in exactly the order GetObjectData writes, so a new field needs the same position in
    /// both methods. A mismatch would shift every value after it.
    /// </summary>
    public WeaponTeslaData(SerializationInfo info, StreamingContext context)
    {
        SerializationReader _reader = SerializationReader.GetReader(info);
        MaxBounceTargets = _reader.ReadInt32();
        StunChance = _reader.ReadSingle();
        StunDamage = _reader.ReadSingle();
        StunDuration = _reader.ReadSingle();
        BounceRadius = _reader.ReadSingle();
        DamageMaxHoldTime = _reader.ReadSingle();
        Lockdown = _reader.ReadBoolean();
        ExplosionChance = _reader.ReadSingle();
        ExplosionDamage = _reader.ReadSingle();
        ExplosionRadius = _reader.ReadSingle();
        BounceSpawnChance = _reader.ReadSingle();
        IsLoopedAnimation = _reader.ReadBoolean();
        BounceDamagePercent = _reader.ReadSingle();
        BounceStun = _reader.ReadBoolean();
        MaxTimeChain = _reader.ReadSingle();
        TimeOutChain = _reader.ReadSingle();
    }

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create instances.
    /// </summary>
    public WeaponTeslaData()
    {
    }

    /// <summary>
    /// Matches the type that TeslaAffector itself reports.
    /// </summary>
    public AffectorType GetAffectorType()
    {
        return AffectorType.STUN;
    }

    public BaseAffector CreateAffector(AIBehaviour beh)
    {
        // Each call adds a new TeslaAffector, even when the object already has one.
        return beh.gameObject.AddComponent<TeslaAffector>();
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        SerializationWriter _writer = SerializationWriter.GetWriter();
        _writer.Write(MaxBounceTargets);
        _writer.Write(StunChance);
        _writer.Write(StunDamage);
        _writer.Write(StunDuration);
        _writer.Write(BounceRadius);
        _writer.Write(DamageMaxHoldTime);
        _writer.Write(Lockdown);
        _writer.Write(ExplosionChance);
        _writer.Write(ExplosionDamage);
        _writer.Write(ExplosionRadius);
        _writer.Write(BounceSpawnChance);
        _writer.Write(IsLoopedAnimation);
        _writer.Write(BounceDamagePercent);
        _writer.Write(BounceStun);
        _writer.Write(MaxTimeChain);
        _writer.Write(TimeOutChain);
        // The written values reach the SerializationInfo only through this call, so it must come
        // after all writes.
        _writer.AddToInfo(info);
    }
}
