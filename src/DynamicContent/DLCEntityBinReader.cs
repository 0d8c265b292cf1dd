/*
 * Reads a binary-formatted dictionary of DLC entities keyed by string, from a stream or from a
 * byte array that is wrapped in a memory stream and passed to the stream overload.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DynamicContent
{
	public sealed class DLCEntityBinReader
	{
		private BinaryFormatter _formatter;

		public DLCEntityBinReader()
		{
			_formatter = new BinaryFormatter();
		}

		/// <summary>
		/// Returns null when deserialization throws or yields anything other than a
		/// Dictionary&lt;string, DLCEntity&gt;.
		/// </summary>
		public IDictionary<string, DLCEntity> Read(Stream stream)
		{
			IDictionary<string, DLCEntity> result = null;
			try
			{
				Dictionary<string, DLCEntity> temp = _formatter.Deserialize(stream) as Dictionary<string, DLCEntity>;
				result = temp;
			}
			catch (System.Exception)
			{

			}

			return result;
		}

		public IDictionary<string, DLCEntity> Read(byte[] bytes)
		{
			using (MemoryStream ms = new MemoryStream(bytes))
			{
				return Read(ms);
			}
		}
	}
}
