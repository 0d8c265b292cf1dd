using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using FastSerializer;

/// <summary>
/// A flamethrower's extra data (weaponFlameData of ShooterWeapons.xml): the burning its hits leave on an enemy.
/// </summary>
[Serializable]
public class WeaponFlameData : ISerializable, IAdditionalData
{
    [XmlAttribute("immolateDamage")]
    public float immolateDamage;

    [XmlAttribute("immolateDuration")]
    public float immolateDuration;

    [XmlAttribute("immolatePlagueAOE")]
    public float immolatePlagueAOE;

    [XmlAttribute("immolatePlagueChance")]
    public float immolatePlagueChance;

    [XmlAttribute("immolatePlagueDamage")]
    public float immolatePlagueDamage;

    [XmlAttribute("immolatePlagueDuration")]
    public float immolatePlagueDuration;

    [XmlAttribute("confuseChance")]
    public float confuseChance;

    public WeaponFlameData()
    {
    }

    public WeaponFlameData(SerializationInfo info, StreamingContext context)
    {
        SerializationReader reader = SerializationReader.GetReader(info);
        immolateDamage = reader.ReadSingle();
        immolateDuration = reader.ReadSingle();
        immolatePlagueAOE = reader.ReadSingle();
        immolatePlagueChance = reader.ReadSingle();
        immolatePlagueDamage = reader.ReadSingle();
        immolatePlagueDuration = reader.ReadSingle();
        confuseChance = reader.ReadSingle();
    }

    public AffectorType GetAffectorType()
    {
        return AffectorType.BURNING;
    }

    public BaseAffector CreateAffector(AIBehaviour beh)
    {
        return beh.gameObject.AddComponent<BurningAffector>();
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        SerializationWriter writer = SerializationWriter.GetWriter();
        writer.Write(immolateDamage);
        writer.Write(immolateDuration);
        writer.Write(immolatePlagueAOE);
        writer.Write(immolatePlagueChance);
        writer.Write(immolatePlagueDamage);
        writer.Write(immolatePlagueDuration);
        writer.Write(confuseChance);
        writer.AddToInfo(info);
    }
}
