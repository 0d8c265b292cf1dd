// Part of the stand-in for FastSerializer, written from the game's callers: GetObjectData writes its fields in
// order into a binary stream and AddToInfo stores the bytes in the SerializationInfo under one key. It is a
// BinaryWriter (the game casts it to one): fixed-type values are written bare and read back with the matching
// Read*; a string has a null flag; WriteObject writes a tag first; a collection is a count (-1 for null) and its
// items as objects. An object that is ISerializable is written as its type name and the entries that its
// GetObjectData puts into a fresh SerializationInfo; any other [Serializable] object as its type name and fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace FastSerializer
{
    public class SerializationWriter : BinaryWriter
    {
        SerializationWriter() : base(new MemoryStream()) { }

        public static SerializationWriter GetWriter() { return new SerializationWriter(); }

        public void AddToInfo(SerializationInfo info)
        {
            Flush();
            info.AddValue(Formats.InfoKey, ((MemoryStream)BaseStream).ToArray());
        }

        public override void Write(string value)
        {
            Write(value != null);
            if (value != null) base.Write(value);
        }

        public void Write(DateTime value) { Write(value.ToBinary()); }

        public void Write<T>(ICollection<T> values)
        {
            if (values == null)
            {
                Write(-1);
                return;
            }
            Write(values.Count);
            foreach (T value in values) WriteObject(value);
        }

        public void WriteObject(object value)
        {
            if (value == null) { Tag(ValueTag.Null); return; }
            Type type = value.GetType();
            if (type.IsEnum)
            {
                Tag(ValueTag.Enum);
                base.Write(type.AssemblyQualifiedName);
                Write(Convert.ToInt64(value));
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: Tag(ValueTag.Bool); Write((bool)value); return;
                case TypeCode.Byte: Tag(ValueTag.Byte); Write((byte)value); return;
                case TypeCode.SByte: Tag(ValueTag.SByte); Write((sbyte)value); return;
                case TypeCode.Int16: Tag(ValueTag.Int16); Write((short)value); return;
                case TypeCode.UInt16: Tag(ValueTag.UInt16); Write((ushort)value); return;
                case TypeCode.Int32: Tag(ValueTag.Int32); Write((int)value); return;
                case TypeCode.UInt32: Tag(ValueTag.UInt32); Write((uint)value); return;
                case TypeCode.Int64: Tag(ValueTag.Int64); Write((long)value); return;
                case TypeCode.UInt64: Tag(ValueTag.UInt64); Write((ulong)value); return;
                case TypeCode.Char: Tag(ValueTag.Char); Write((char)value); return;
                case TypeCode.Single: Tag(ValueTag.Single); Write((float)value); return;
                case TypeCode.Double: Tag(ValueTag.Double); Write((double)value); return;
                case TypeCode.Decimal: Tag(ValueTag.Decimal); Write((decimal)value); return;
                case TypeCode.String: Tag(ValueTag.String); base.Write((string)value); return;
                case TypeCode.DateTime: Tag(ValueTag.DateTime); Write((DateTime)value); return;
            }
            byte[] bytes = value as byte[];
            if (bytes != null)
            {
                Tag(ValueTag.ByteArray);
                Write(bytes.Length);
                base.Write(bytes);
                return;
            }
            Array array = value as Array;
            if (array != null)
            {
                Tag(ValueTag.Array);
                base.Write(type.GetElementType().AssemblyQualifiedName);
                Write(array.Length);
                foreach (object item in array) WriteObject(item);
                return;
            }
            ISerializable serializable = value as ISerializable;
            if (serializable != null)
            {
                Tag(ValueTag.Serializable);
                base.Write(type.AssemblyQualifiedName);
                SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
                serializable.GetObjectData(info, new StreamingContext(StreamingContextStates.All));
                Write(info.MemberCount);
                foreach (SerializationEntry entry in info)
                {
                    base.Write(entry.Name);
                    WriteObject(entry.Value);
                }
                return;
            }
            if (!type.IsSerializable) throw new SerializationException("type is not serializable: " + type.FullName);
            Tag(ValueTag.Fields);
            base.Write(type.AssemblyQualifiedName);
            foreach (FieldInfo field in SerializedFields(type)) WriteObject(field.GetValue(value));
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) fields.Add(f);
            return fields;
        }

        void Tag(ValueTag tag) { Write((byte)tag); }
    }
}
