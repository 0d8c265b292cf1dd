/*
 * Converts objects to and from a BSON-style binary layout through reflection, with one static
 * entry point for each direction that forwards to a single shared instance. Deserialize either
 * fills a given type's public properties by name, or, with no target type, builds a
 * Dictionary<string, object> and then turns it into a typed object when an @customType entry
 * resolves to a type. Serialize writes every readable property recursively and adds that
 * @customType entry for IJsonSerializable objects. Each nested document or array is written with a
 * placeholder length that is patched once its end position is known.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using zenmetor.Gluon;

namespace CoreLib.Serialization
{
    public class Bson
    {
        /// <summary>
        /// Element type codes written before each element's name, and the byte that closes
        /// C-strings and documents.
        /// </summary>
        public const byte TERMINATOR = 0x00;
        public const byte TYPE_BOOLEAN = 0x08;
        public const byte TYPE_INT32 = 0x10;
        public const byte TYPE_INT64 = 0x12;
        public const byte TYPE_DOUBLE = 0x01;
        public const byte TYPE_STRING = 0x02;
        public const byte TYPE_BINARY = 0x05;
        public const byte TYPE_UTCDATE = 0x09;
        public const byte TYPE_ARRAY = 0x04;
        public const byte TYPE_OBJECT = 0x03;
        public const byte TYPE_NULL = 0x0A;

        public Bson() { }

        /// <summary>
        /// The class has no instance fields, so this one shared instance carries no state from one
        /// call to the next.
        /// </summary>
        private static readonly Bson _INSTANCE = new Bson();
        public static object Deserialize(Type type, BinaryReader reader)
        {
            return _INSTANCE.DeserializeObject(type, reader);
        }

        #region Deserializer
        private object DeserializeObject(Type type, BinaryReader reader)
		{
            // Regular deserialization
            if (type == null || type == typeof(object))
                return DeserializeObjectAnon(reader);

            // Consumes the length prefix; the loop below finds the end of the document by its
            // terminator byte instead.
            int bsonDataLength = reader.ReadInt32();

            // The target type needs a public parameterless constructor, or CreateInstance throws.
            object newObject = Activator.CreateInstance(type);

			// Now each byte is a type the the string + null byte terminator for attribute name.
			byte ttype = 0;
            while ((ttype = reader.ReadByte()) != TERMINATOR)
			{
				string attrName = DeserializeCString(reader);
				PropertyInfo property = type.GetProperty(attrName);
				if (property != null)
				{
					// Names are matched case-sensitively against public properties, and each value
					// is converted toward the property's type.
					property.SetValue(newObject, DeserializeProperty (ttype, property.PropertyType, reader), null);
				}
				else
                    DeserializeProperty(ttype, null, reader);
			}
            return newObject;
		}
        private object DeserializeObjectAnon(BinaryReader reader)
        {
            var obj = (Dictionary<string, object>)DeserializeDictionary(typeof(Dictionary<string, object>), reader);
            Type type = null;

            if (obj.ContainsKey("@customType"))
            {
                var customType = (string)obj["@customType"];
                
                Gluon.Instance.LogMessage("[BsonDeserializer] @customType included in response (for deserialization from Dictionary): " + customType, LogLevel.LOG_LEVEL_DEBUG);

                Gluon.Instance.LogMessage("[BsonDeserializer] Checking type to assembly mapping for (CGS) registered types", LogLevel.LOG_LEVEL_DEBUG);

                // support deserializing from CGS?
                if (Gluon.Instance.typeAssemblies.ContainsKey(customType))
                {
                    // The registered mapping goes from the name sent on the wire to a type name
                    // that Type.GetType can resolve.
                    type = Type.GetType(Gluon.Instance.typeAssemblies[customType]);
                    Gluon.Instance.LogMessage("[BsonDeserializer] found the type in assembly mapping: " + type.AssemblyQualifiedName, LogLevel.LOG_LEVEL_DEBUG);
                } else {
                    // Type.GetType looks only in the calling assembly and the core library for
                    // names that are not assembly-qualified, so a miss falls through to the scan
                    // of every loaded assembly.
                    type = Type.GetType(customType);
                    if (type != null)
                    {
                        Gluon.Instance.LogMessage("[BsonDeserializer] found the type directly from @customType string.", LogLevel.LOG_LEVEL_DEBUG);
                    } else {
                        Gluon.Instance.LogMessage("[BsonDeserializer] type not found in assembly mapping or directly from @customType, checking all assemblies..", LogLevel.LOG_LEVEL_WARN);

                        int nchecked = 0;

                        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            nchecked += 1;
                            type = assembly.GetType(customType);
                            if (type != null)
                            {
                                Gluon.Instance.LogMessage("[BsonDeserializer] found the type in assembly: " + assembly, LogLevel.LOG_LEVEL_DEBUG);
                                break;
                            }
                        }

                        Gluon.Instance.LogMessage("[BsonDeserializer] Checked for @customType in " + nchecked + " assemblies", LogLevel.LOG_LEVEL_DEBUG);
                    }
                    // A type found without the registered mapping is used only if it implements
                    // IJsonSerializable; otherwise the plain dictionary is returned.
                    if (type != null && !typeof(IJsonSerializable).IsAssignableFrom(type))
                        type = null;
                }

            }

            return ParseDictionaryToObject(type, obj);
        }

        /// <summary>
        /// Builds a typed object from a parsed dictionary, copying only the keys that match public
        /// property names; keys with no property are ignored.
        /// </summary>
        private object ParseDictionaryToObject(Type type, Dictionary<string, object> dict)
        {
            // With no usable target type the dictionary itself is the result.
            if (type == null || type == typeof(object) || type == typeof(Dictionary<string, object>))
                return dict;

            object newObject = null;

            newObject = Activator.CreateInstance(type);
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
            }
            else if (dict != null)
            {
                // Walks the entries with an explicit enumerator, one step per entry, so each
                // iteration reads the current key and value.
                var ide = (IDictionaryEnumerator)dict.GetEnumerator();
                for (int i = 0; i < dict.Count; i++)
                {
                    ide.MoveNext();
                    PropertyInfo property = type.GetProperty(((KeyValuePair<string, object>)ide.Current).Key);
                    if (property != null)
                    {
                        if (property.PropertyType == typeof(float) ){
                            var doubleValue = (double)((KeyValuePair<string, object>)ide.Current).Value;
                            var floatValue = (float)doubleValue;
                            property.SetValue(newObject, ParseProperty(property.PropertyType, floatValue), null);
                        } else {
                            property.SetValue(newObject, ParseProperty(property.PropertyType, ((KeyValuePair<string, object>)ide.Current).Value), null);
                        }
                    }
                }
            }

            return newObject;

        }
        /// <summary>
        /// Converts a value taken from a generic dictionary or list into the target type: nested
        /// dictionaries and lists recurse, and everything else is returned unchanged.
        /// </summary>
        private object ParseProperty(Type type, object obj)
        {
            if (obj == null)
            {
                return obj;
            }
            else
            {
                if (obj.GetType() == typeof(Dictionary<string, object>))
                {
                    return ParseDictionaryToObject(type, (Dictionary<string, object>)obj);
                }
                else if (obj.GetType() == typeof(List<object>))
                {
                    return ParseListToList(type, (List<object>)obj);
                }
                else if (obj.GetType() == typeof(string))
				{
					// Enum names are matched ignoring case, so "red" parses to a member named Red;
					// a name that matches no member throws.
					if (type != null && type.IsEnum)
					{
						return Enum.Parse(type, (string)obj, true);
					}
				}
                else if (obj.GetType() == typeof(Int64) && type != null && type == typeof(DateTime))
                {
                    // Int64 values meant for a DateTime are taken as milliseconds since the Unix
                    // epoch.
                    return ConvertUnixTimestampToDateTime((Int64)obj);
                }
                return obj;
            }
        }
        /// <summary>
        /// Rebuilds a List&lt;object&gt; as the target list or array type, converting each element
        /// toward the element type.
        /// </summary>
        private object ParseListToList(Type type, List<object> list)
        {
            if (type == null || type == typeof(object) || type == typeof(List<object>))
                return list;
            IList newList;
            if (type.IsArray)
            {
                // Arrays have a fixed length, so elements are gathered in an ArrayList and copied
                // into a typed array at the end.
                newList = new ArrayList();
            }
            else if (typeof(IList).IsAssignableFrom(type))
            {
                newList = (IList)Activator.CreateInstance(type);
            }
            else
            {
                return list;
            }

            Type genericType = null;
            if (type.IsGenericType)
            {
                // The element type comes from the first generic argument, such as int for
                // List<int>.
                genericType = type.GetGenericArguments()[0];
            }
            else if (type.IsArray)
                genericType = type.GetElementType();

            for (int i = 0; i < list.Count; i++)
            {
                newList.Add(ParseProperty(genericType, list[i]));
            }
            if (type.IsArray)
            {
                var returnArray = ((ArrayList)newList).ToArray(type.GetElementType());
                return returnArray;
            }
            else
            {
                return newList;
            }
        }
        /// <summary>
        /// Array elements are stored like document fields with keys "0", "1" and so on; the keys
        /// are read and dropped, and the order of the elements gives the index.
        /// </summary>
        private object DeserializeList(Type type, BinaryReader reader)
        {
            reader.ReadInt32();
            if (type == null)
                type = typeof(List<object>);
            IList newObject;
            if (type.IsArray)
            {
                newObject = new ArrayList();
            }
            else if (typeof(IList).IsAssignableFrom(type))
            {
                newObject = (IList)Activator.CreateInstance(type);
            }
            else
            {
                // A target that is not an IList still yields a List<object>, so the bytes are
                // consumed and a value is returned.
                newObject = new List<object>();
            }

            Type genericType = null;
            if (type.IsGenericType)
            {
                genericType = type.GetGenericArguments()[0];
            }
            else if (type.IsArray)
                genericType = type.GetElementType();

            byte ttype = 0;
            while ((ttype = reader.ReadByte()) != TERMINATOR)
            {
                DeserializeCString(reader);
                newObject.Add(DeserializeProperty(ttype, genericType, reader));
            }

            if (type.IsArray)
            {
                // ToArray with the element type throws if an element cannot be stored in that
                // type.
                var returnArray = ((ArrayList)newObject).ToArray(type.GetElementType());
                return returnArray;
            }
            else
            {
                return newObject;
            }
        }
        /// <summary>
        /// Fills the given dictionary type with every element of the document, keyed by element
        /// name.
        /// </summary>
        private object DeserializeDictionary(Type type, BinaryReader reader)
        {
            reader.ReadInt32();
            IDictionary newObject = (IDictionary)Activator.CreateInstance(type);

            Type genericType = null;
            if (type.IsGenericType)
            {
                // The value type is the second generic argument, such as object for
                // Dictionary<string, object>; non-generic dictionaries get no target type for
                // their values.
                genericType = type.GetGenericArguments()[1];
            }

            byte ttype = 0;
            while ((ttype = reader.ReadByte()) != TERMINATOR)
            {
                string key = DeserializeCString(reader);
                // Dictionary<,>.Add throws on a repeated key, so a document whose element names
                // repeat fails here.
                newObject.Add(key, DeserializeProperty(ttype, genericType, reader));
            }

            return newObject;
        }
		/// <summary>
		/// Reads one element value, whose type code and name the caller has already consumed, and
		/// shapes it toward requiredType when one is given.
		/// </summary>
		private object DeserializeProperty(int type, Type requiredType, BinaryReader reader)
        {
			switch (type)
			{
				case TYPE_NULL:
					return null;
				case TYPE_INT64:
					{
						var longobj = DeserializeInt64(reader);
						if (requiredType != null && requiredType == typeof(DateTime))
						{
							return ConvertUnixTimestampToDateTime(longobj);
						}
						return longobj;
					}
				case TYPE_INT32:
					{
						var intobj = DeserializeInt32(reader);
						// Narrowing through Convert.ChangeType throws an OverflowException when
						// the value is out of range, for example 300 read into a byte.
						if (requiredType == typeof(Int16) || requiredType == typeof(byte))
							return Convert.ChangeType(intobj, requiredType);
						return intobj;
					}
				case TYPE_DOUBLE:
					// With no target type, or a float target, the value is returned as a float;
					// any other target gets the full double.
					if (requiredType == null || requiredType == typeof(float))
						return DeserializeFloat(reader);
					return DeserializeDouble(reader);
				case TYPE_BOOLEAN:
					return DeserializeBoolean(reader);
				case TYPE_STRING:
					{
						var str = DeserializeString(reader);
						if (requiredType != null && requiredType.IsEnum)
						{
							return Enum.Parse(requiredType, str, true);
						}
						return str;
					}
				case TYPE_BINARY:
					return DeserializeBinary(reader);
				case TYPE_UTCDATE:
					return DeserializeUTCDate(reader);
				case TYPE_ARRAY:
					return DeserializeList(requiredType, reader);
				case TYPE_OBJECT:
					// IsAssignableFrom returns false for a null type, so an untyped nested
					// document goes to DeserializeObject and from there to the anonymous
					// dictionary path.
					if (typeof(IDictionary).IsAssignableFrom(requiredType))
					{
						return DeserializeDictionary(requiredType, reader);
					}
					else
					{
						return DeserializeObject(requiredType, reader);
					}
			}
			// An unknown type code returns null without reading the element's value bytes.
			return null;
		}

		private bool DeserializeBoolean(BinaryReader reader)
		{
			return reader.ReadBoolean();
		}
		private byte DeserializeByte(BinaryReader reader)
		{
			return reader.ReadByte();
		}
		private int DeserializeInt32(BinaryReader reader)
		{
			return reader.ReadInt32();
		}
		private Int64 DeserializeInt64(BinaryReader reader)
		{
			return reader.ReadInt64();
		}
		private double DeserializeDouble(BinaryReader reader)
		{
			return reader.ReadDouble();
		}
		private float DeserializeFloat(BinaryReader reader)
		{
			var dbl = DeserializeDouble(reader);
			var dblAsFloat = (float)dbl;
			return dblAsFloat;
		}
		/// <summary>
		/// The length prefix counts the trailing zero byte: "hi" is stored as 3 followed by 'h',
		/// 'i' and 0, so only length-1 bytes are decoded.
		/// </summary>
		private string DeserializeString(BinaryReader reader)
		{
			int length = reader.ReadInt32();
			var bytes = reader.ReadBytes(length-1);
			reader.ReadByte(); // terminator
			UTF8Encoding enc = new UTF8Encoding();
            return enc.GetString(bytes);
		}
		/// <summary>
		/// Used for element names; bytes are read up to the zero byte and decoded as ASCII.
		/// </summary>
		private string DeserializeCString(BinaryReader reader)
		{
			// expects a string to be just bytes terminated by a \0
			var bytes = new ArrayList();
			byte b = 0;
			while ((b = reader.ReadByte()) != TERMINATOR)
			{
				bytes.Add(b);
			}
			ASCIIEncoding enc = new ASCIIEncoding();
			return enc.GetString((byte[])bytes.ToArray(typeof(byte)));
		}

        /// <summary>
        /// Layout is the length, one subtype byte, then that many data bytes.
        /// </summary>
        private byte[] DeserializeBinary(BinaryReader reader)
        {
			int length = reader.ReadInt32();
			reader.ReadByte(); // subtype has no use in our case
			return reader.ReadBytes(length);
		}
		/// <summary>
		/// Stored as milliseconds since the Unix epoch and returned in local time.
		/// </summary>
		private DateTime DeserializeUTCDate(BinaryReader reader)
		{
			return ConvertUnixTimestampToDateTime(reader.ReadInt64());
		}
        #endregion

        #region Serialize
		public static void Serialize(object obj, BinaryWriter writer)
		{
            _INSTANCE.SerializeObject(obj, writer);
		}
		private void SerializeObject(object obj, BinaryWriter writer)
		{
			int size = 0;
			long start = writer.BaseStream.Position;
			writer.Write(size); // placeholder

			foreach (var property in obj.GetType().GetProperties())
			{
				if (property.CanRead)
				{
					SerializeProperty(property.Name, property.GetValue(obj, null), writer);
				}
			}

            // adding a @customType attribute so that CGS can deserialize into registered types (i.e. because it has no access to our assemblies)
            if (obj is IJsonSerializable)
            {
                Gluon.Instance.LogMessage("[BsonSerializer] @customType appended to request (for CGS use): " + obj.GetType().Name, LogLevel.LOG_LEVEL_DEBUG);
                // Only the short type name is sent, without namespace or assembly.
                SerializeProperty("@customType", obj.GetType().Name, writer);
            }

			long end = writer.BaseStream.Position;
			// The size runs from the start of the placeholder to the current end. With one bool
			// property "a" there are 4 length bytes, 1 type byte, 2 name bytes and 1 value byte,
			// so size is 8.
			size = (int)(end - start);

			// Seeks back to the placeholder and writes size+1 to count the terminator still to
			// come (9 in the example), then seeks forward size-4 bytes, because writing the length
			// moved 4 bytes, to return to the end.
			writer.Seek(-size, SeekOrigin.Current);
			writer.Write(size+1);
			writer.Seek(size-4, SeekOrigin.Current);
			writer.Write(TERMINATOR);
		}
		/// <summary>
		/// An array is written as a document whose keys are the decimal indices; a null list
		/// becomes an empty document of 5 bytes.
		/// </summary>
		private void SerializeList(IList list, BinaryWriter writer)
		{
			int size = 0;
			long start = writer.BaseStream.Position;
			writer.Write(size); // placeholder

			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					SerializeProperty(string.Empty + i, list[i], writer);
				}
			}

			long end = writer.BaseStream.Position;
			size = (int)(end - start);

			writer.Seek(-size, SeekOrigin.Current);
			writer.Write(size+1);
			writer.Seek(size-4, SeekOrigin.Current);
			writer.Write(TERMINATOR);
		}
		/// <summary>
		/// Keys are turned into strings by concatenation, so a key of 7 becomes the element name
		/// "7".
		/// </summary>
		private void SerializeDictionary(IDictionary dictionary, BinaryWriter writer)
		{
			int size = 0;
			long start = writer.BaseStream.Position;
			writer.Write(size); // placeholder

			foreach (DictionaryEntry item in dictionary)
			{
				SerializeProperty(string.Empty + item.Key, item.Value, writer);
			}

			long end = writer.BaseStream.Position;
			size = (int)(end - start);

			writer.Seek(-size, SeekOrigin.Current);
			writer.Write(size+1);
			writer.Seek(size-4, SeekOrigin.Current);
			writer.Write(TERMINATOR);
		}
		/// <summary>
		/// The checks run in order and the first match picks the encoding; Int64 is tested before
		/// the smaller integer types so it keeps its 8 bytes.
		/// </summary>
		private void SerializeProperty(string name, object value, BinaryWriter writer)
		{
			// Null data
			if (value == null)
			{
				writer.Write(TYPE_NULL);
				SerializeCString(name, writer);
				return;
			}

			if (value is Int64)
			{
				writer.Write(TYPE_INT64);
				SerializeCString(name, writer);
				SerializeInt64((Int64)value, writer);
				return;
			}

			if (value is int || value is Int16 || value is byte)
			{
				writer.Write(TYPE_INT32);
				SerializeCString(name, writer);
				// Int16 and byte are widened and sent as 4-byte integers; reading them back relies
				// on the target property type.
				SerializeInt32(Convert.ToInt32(value), writer);
				return;
			}

			if (value is double)
			{
				writer.Write(TYPE_DOUBLE);
				SerializeCString(name, writer);
				SerializeDouble((double)value, writer);
				return;
			}

			if (value is float)
			{
				writer.Write(TYPE_DOUBLE);
				SerializeCString(name, writer);
				// Floats are widened and sent as doubles, so the wire carries one floating-point
				// type.
				SerializeDouble((float)value, writer);
				return;
			}

			if (value is bool)
			{
				writer.Write(TYPE_BOOLEAN);
				SerializeCString(name, writer);
				SerializeBoolean((bool)value, writer);
				return;
			}

			if (value is string)
			{
				writer.Write(TYPE_STRING);
				SerializeCString(name, writer);
				SerializeString((string)value, writer);
				return;
			}

			// Convert any enums to strings
			Type type = value.GetType();
			if (type.IsEnum)
			{
				writer.Write(TYPE_STRING);
				SerializeCString(name, writer);
				// Enums are sent by member name, which matches the case-insensitive Enum.Parse
				// used when reading.
				SerializeString(Enum.GetName(type, value), writer);
				return;
			}

			if (value is byte[])
			{
				writer.Write(TYPE_BINARY);
				SerializeCString(name, writer);
				SerializeBinary((byte[])value, writer);
				return;
			}

			if (value is DateTime)
			{
				writer.Write(TYPE_UTCDATE);
				SerializeCString(name, writer);
				SerializeUTCDate((DateTime)value, writer);
				return;
			}
			if (value.GetType().IsArray)
			{
				writer.Write(TYPE_ARRAY);
				SerializeCString(name, writer);
				SerializeList((Array)value, writer);
				return;
			}

			if (value is IList)
			{
				writer.Write(TYPE_ARRAY);
				SerializeCString(name, writer);
				SerializeList((IList)value, writer);
				return;
			}

			if (value is IDictionary)
			{
				writer.Write(TYPE_OBJECT);
				SerializeCString(name, writer);
				SerializeDictionary((IDictionary)value, writer);
				return;
			}

			writer.Write(TYPE_OBJECT);
			SerializeCString(name, writer);
			// Any other value is written as a nested document of its readable properties,
			// recursing through SerializeObject.
			SerializeObject(value, writer);
		}

		private void SerializeBoolean(bool num, BinaryWriter writer)
		{
			writer.Write(num);
		}
		private void SerializeByte(byte num, BinaryWriter writer)
		{
			writer.Write(num);
		}
		private void SerializeInt32(int num, BinaryWriter writer)
		{
			writer.Write(num);
		}
		private void SerializeInt64(Int64 num, BinaryWriter writer)
		{
			writer.Write(num);
		}
		private void SerializeDouble(double num, BinaryWriter writer)
		{
			writer.Write(num);
		}
		/// <summary>
		/// The length prefix is the UTF-8 byte count plus one for the terminator, matching what
		/// DeserializeString reads.
		/// </summary>
		private void SerializeString(string str, BinaryWriter writer)
		{
			UTF8Encoding enc = new UTF8Encoding();
			var bytes = enc.GetBytes(str);
			writer.Write(bytes.Length+1);
			writer.Write(bytes);
			writer.Write(TERMINATOR);
		}
		/// <summary>
		/// ASCIIEncoding replaces characters outside ASCII with '?', so element names are limited
		/// to ASCII.
		/// </summary>
		private void SerializeCString(string str, BinaryWriter writer)
		{
			// writes a string to bytes terminated by a \0
			ASCIIEncoding enc = new ASCIIEncoding();
			var bytes = enc.GetBytes(str);
			writer.Write(bytes);
			writer.Write(TERMINATOR);
		}

        private void SerializeBinary(byte[] data, BinaryWriter writer)
        {
			writer.Write(data.Length);
			// The subtype byte is always written as 0 and skipped when read.
			writer.Write((byte)0);
			writer.Write(data);
		}

		private void SerializeUTCDate(DateTime date, BinaryWriter writer)
		{
			writer.Write(ConvertDateTimeToUnixTimestamp(date));
		}
        #endregion
        #region Utility
		/// <summary>
		/// Converts the time to UTC and counts milliseconds from the epoch, with Convert.ToInt64
		/// rounding any fraction; one second after the epoch in UTC gives 1000. A DateTime of
		/// Unspecified kind is treated as local time by ToUniversalTime.
		/// </summary>
		public static Int64 ConvertDateTimeToUnixTimestamp(DateTime dataTime)
		{
			Int64 ret = Convert.ToInt64((dataTime.ToUniversalTime() - GetUnixTimestampDateTime()).TotalMilliseconds);
			return ret;
		}
		/// <summary>
		/// Returns a local-kind DateTime, so a value written and read back shows the same instant
		/// in local time.
		/// </summary>
		public static DateTime ConvertUnixTimestampToDateTime(Int64 timestamp)
		{
			return GetUnixTimestampDateTime().AddMilliseconds(timestamp).ToLocalTime();
		}
		public static DateTime GetUnixTimestampDateTime()
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		}
        #endregion

    }
}
