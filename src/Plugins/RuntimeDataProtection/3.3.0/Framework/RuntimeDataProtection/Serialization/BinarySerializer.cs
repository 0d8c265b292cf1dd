// Part of the Zenmetor RuntimeDataProtection plugin (the game maker's in-house library), written from the game's
// callers: the ISerializer that Encrypted<T> uses; primitives, enums and strings in binary, anything else as XML.
using System;
using System.IO;
using System.Xml.Serialization;

namespace Zenmetor.RuntimeDataProtection.Serialization
{
	public class BinarySerializer : ISerializer
	{
		public void Serialize(Stream stream, object obj)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(obj != null);
			if (obj == null)
				return;
			Type type = obj.GetType();
			if (type.IsEnum)
				obj = Convert.ChangeType(obj, Enum.GetUnderlyingType(type));
			switch (Type.GetTypeCode(obj.GetType()))
			{
				case TypeCode.Boolean: writer.Write((bool)obj); break;
				case TypeCode.Byte: writer.Write((byte)obj); break;
				case TypeCode.SByte: writer.Write((sbyte)obj); break;
				case TypeCode.Int16: writer.Write((short)obj); break;
				case TypeCode.UInt16: writer.Write((ushort)obj); break;
				case TypeCode.Int32: writer.Write((int)obj); break;
				case TypeCode.UInt32: writer.Write((uint)obj); break;
				case TypeCode.Int64: writer.Write((long)obj); break;
				case TypeCode.UInt64: writer.Write((ulong)obj); break;
				case TypeCode.Char: writer.Write((char)obj); break;
				case TypeCode.Single: writer.Write((float)obj); break;
				case TypeCode.Double: writer.Write((double)obj); break;
				case TypeCode.Decimal: writer.Write((decimal)obj); break;
				case TypeCode.String: writer.Write((string)obj); break;
				case TypeCode.DateTime: writer.Write(((DateTime)obj).ToBinary()); break;
				default:
					writer.Flush();
					new XmlSerializer(type).Serialize(stream, obj);
					break;
			}
			writer.Flush();
		}

		public object Deserialize(Stream stream, Type type)
		{
			BinaryReader reader = new BinaryReader(stream);
			if (!reader.ReadBoolean())
				return null;
			Type declared = Nullable.GetUnderlyingType(type) ?? type;
			Type read = declared.IsEnum ? Enum.GetUnderlyingType(declared) : declared;
			object value;
			switch (Type.GetTypeCode(read))
			{
				case TypeCode.Boolean: value = reader.ReadBoolean(); break;
				case TypeCode.Byte: value = reader.ReadByte(); break;
				case TypeCode.SByte: value = reader.ReadSByte(); break;
				case TypeCode.Int16: value = reader.ReadInt16(); break;
				case TypeCode.UInt16: value = reader.ReadUInt16(); break;
				case TypeCode.Int32: value = reader.ReadInt32(); break;
				case TypeCode.UInt32: value = reader.ReadUInt32(); break;
				case TypeCode.Int64: value = reader.ReadInt64(); break;
				case TypeCode.UInt64: value = reader.ReadUInt64(); break;
				case TypeCode.Char: value = reader.ReadChar(); break;
				case TypeCode.Single: value = reader.ReadSingle(); break;
				case TypeCode.Double: value = reader.ReadDouble(); break;
				case TypeCode.Decimal: value = reader.ReadDecimal(); break;
				case TypeCode.String: value = reader.ReadString(); break;
				case TypeCode.DateTime: value = DateTime.FromBinary(reader.ReadInt64()); break;
				default: return new XmlSerializer(declared).Deserialize(stream);
			}
			return declared.IsEnum ? Enum.ToObject(declared, value) : value;
		}
	}
}
