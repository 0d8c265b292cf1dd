// Part of the stand-in for FastSerializer, written from the game's callers: reads back, in the same order, what a
// SerializationWriter stored in a SerializationInfo. Nested ISerializable objects are built through their
// (SerializationInfo, StreamingContext) constructor; other [Serializable] objects get their fields set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace FastSerializer
{
    public class SerializationReader : BinaryReader
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        SerializationReader(byte[] data) : base(new MemoryStream(data)) { }

        public static SerializationReader GetReader(SerializationInfo info)
        {
            return new SerializationReader((byte[])info.GetValue(Formats.InfoKey, typeof(byte[])));
        }

        public override string ReadString() { return ReadBoolean() ? base.ReadString() : null; }

        public DateTime ReadDateTime() { return DateTime.FromBinary(ReadInt64()); }

        public List<T> ReadList<T>()
        {
            int count = ReadInt32();
            if (count < 0) return null;
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; i++) list.Add((T)ReadObject());
            return list;
        }

        public T[] ReadArray<T>()
        {
            int count = ReadInt32();
            if (count < 0) return null;
            T[] array = new T[count];
            for (int i = 0; i < count; i++) array[i] = (T)ReadObject();
            return array;
        }

        public object ReadObject()
        {
            ValueTag tag = (ValueTag)ReadByte();
            switch (tag)
            {
                case ValueTag.Null: return null;
                case ValueTag.Bool: return ReadBoolean();
                case ValueTag.Byte: return ReadByte();
                case ValueTag.SByte: return ReadSByte();
                case ValueTag.Int16: return ReadInt16();
                case ValueTag.UInt16: return ReadUInt16();
                case ValueTag.Int32: return ReadInt32();
                case ValueTag.UInt32: return ReadUInt32();
                case ValueTag.Int64: return ReadInt64();
                case ValueTag.UInt64: return ReadUInt64();
                case ValueTag.Char: return ReadChar();
                case ValueTag.Single: return ReadSingle();
                case ValueTag.Double: return ReadDouble();
                case ValueTag.Decimal: return ReadDecimal();
                case ValueTag.String: return base.ReadString();
                case ValueTag.DateTime: return ReadDateTime();
                case ValueTag.ByteArray: return ReadBytes(ReadInt32());
                case ValueTag.Enum:
                    {
                        Type type = ReadType();
                        return Enum.ToObject(type, ReadInt64());
                    }
                case ValueTag.Array:
                    {
                        Type element = ReadType();
                        Array array = Array.CreateInstance(element, ReadInt32());
                        for (int i = 0; i < array.Length; i++) array.SetValue(ReadObject(), i);
                        return array;
                    }
                case ValueTag.Serializable:
                    {
                        Type type = ReadType();
                        SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
                        int count = ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            string name = base.ReadString();
                            info.AddValue(name, ReadObject());
                        }
                        ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                            null, new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
                        if (ctor == null) throw new SerializationException("no deserialization constructor: " + type.FullName);
                        return ctor.Invoke(new object[] { info, new StreamingContext(StreamingContextStates.All) });
                    }
                case ValueTag.Fields:
                    {
                        Type type = ReadType();
                        object value = RuntimeHelpers.GetUninitializedObject(type);
                        foreach (FieldInfo field in SerializationWriter.SerializedFields(type)) field.SetValue(value, ReadObject());
                        return value;
                    }
            }
            throw new SerializationException("unknown value tag " + tag);
        }

        Type ReadType()
        {
            string name = base.ReadString();
            Type type;
            lock (s_types)
            {
                if (!s_types.TryGetValue(name, out type))
                {
                    type = Type.GetType(name, true);
                    s_types[name] = type;
                }
            }
            return type;
        }
    }
}
