// Part of the Zenmetor RuntimeDataProtection plugin (the game maker's in-house library), written from the game's
// callers: a value kept obfuscated in memory. The value is turned into bytes by an ISerializer and the bytes are
// XOR-ed with a random key of the instance; reading undoes both. Converts to and from T implicitly. Through
// XmlSerializer it is written as its plain value (<Field>5</Field>); T is then a primitive, enum or string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Zenmetor.RuntimeDataProtection.Serialization;

namespace Zenmetor.RuntimeDataProtection
{
	[Serializable]
	public struct Encrypted<T> : IXmlSerializable
	{
		static readonly ISerializer Serializer = new BinarySerializer();
		static readonly Random KeySource = new Random();

		byte[] _data;
		int _key;

		public Encrypted(T value)
		{
			_data = null;
			_key = 0;
			Set(value);
		}

		public T Get()
		{
			if (_data == null)
				return default(T);
			byte[] bytes = Xor(_data, _key);
			using (MemoryStream stream = new MemoryStream(bytes))
				return (T)Serializer.Deserialize(stream, typeof(T));
		}

		void Set(T value)
		{
			lock (KeySource)
				_key = KeySource.Next(1, int.MaxValue);
			using (MemoryStream stream = new MemoryStream())
			{
				Serializer.Serialize(stream, value);
				_data = Xor(stream.ToArray(), _key);
			}
		}

		static byte[] Xor(byte[] data, int key)
		{
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
				result[i] = (byte)(data[i] ^ (key >> ((i & 3) * 8)) ^ i);
			return result;
		}

		public static implicit operator T(Encrypted<T> encrypted)
		{
			return encrypted.Get();
		}

		public static implicit operator Encrypted<T>(T value)
		{
			return new Encrypted<T>(value);
		}

		public override bool Equals(object obj)
		{
			if (obj is Encrypted<T>)
				return EqualityComparer<T>.Default.Equals(Get(), ((Encrypted<T>)obj).Get());
			if (obj is T)
				return EqualityComparer<T>.Default.Equals(Get(), (T)obj);
			return obj == null && Get() == null;
		}

		public override int GetHashCode()
		{
			T value = Get();
			return value == null ? 0 : value.GetHashCode();
		}

		public override string ToString()
		{
			T value = Get();
			return value == null ? string.Empty : value.ToString();
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			string text = reader.ReadElementContentAsString();
			if (text.Length == 0 && typeof(T) != typeof(string))
				Set(default(T));
			else if (typeof(T).IsEnum)
				Set((T)Enum.Parse(typeof(T), text));
			else
				Set((T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			writer.WriteString(Convert.ToString(Get(), CultureInfo.InvariantCulture));
		}
	}
}
