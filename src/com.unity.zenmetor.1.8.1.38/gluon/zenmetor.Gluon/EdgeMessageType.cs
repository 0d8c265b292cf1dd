using System.Text;

namespace zenmetor.Gluon
{
	/// <summary>
	/// The canonical type for EdgeMessages is an integer. This class handles the conversion 
	/// automatically, and provides a String representation as well.
	/// 
	/// <p>
	/// The integer representation is accomplished by taking the bytes of the String 
	/// value and converting them to an int.
	/// </p>
	/// 
	/// <p>
	/// The String value must be between 1 and 4 character long and consist of valid 
	/// ASCII characters.
	/// </p>
	/// </summary>
	public class EdgeMessageType
	{
		
		private int value;
		
		private ASCIIEncoding encoding = new ASCIIEncoding();
		
		public EdgeMessageType(string value)
		{
			byte[] bytes = encoding.GetBytes(value);
			if ((bytes.Length > 0) && (bytes.Length < 5))
			{
				this.value = byteArrayToInt(bytes);
			}
			else
			{
				throw new GluonException("The string value must be between 1 and 4 ASCII " + "characters but was: " + bytes.Length);
			}
		}
		
		public EdgeMessageType(int value)
		{
			this.value = value;
		}
		
		public int GetIntValue()
		{
			return value;
		}
		
		public string GetStringValue()
		{
			return encoding.GetString(intToByteArray(value));
		}
		
		/// <summary>
		/// Hashing and equality use only the int, so both constructors give matching Hashtable
		/// keys.
		/// </summary>
		public override int GetHashCode()
		{
			return GetIntValue();
		}
		
		public override bool Equals(object obj)
		{
			return obj is EdgeMessageType && ((EdgeMessageType) obj).GetIntValue() == GetIntValue();
		}
		
		public override string ToString()
		{
			return GetStringValue();
		}
		
		/// <summary>
		/// Packs bytes big-endian into the low end: "ab" gives 0x6162, so a code shorter than four
		/// characters leaves the high bytes zero.
		/// </summary>
		private static int byteArrayToInt(byte[] b)
		{
			if (b.Length > 4)
			{
				throw new GluonException("The byte array must have at most 4 bytes.");
			}
			
			int value = 0;
			for (int i = 0; i < b.Length; i++)
			{
				value = (value << 8) | (b[i] & 0xFF);
			}
			return value;
		}
		
		/// <summary>
		/// Reads bytes from the lowest upward and stops at the first zero byte, keeping their
		/// order, so 0x6162 gives "ab" and 0 gives an empty array.
		/// </summary>
		private static byte[] intToByteArray(int a)
		{
			byte[] ret = new byte[4];
			int len = 0;
			
			for (int i = 3; i > - 1; i--)
			{
				byte b = (byte) ((a >> (24 - (i * 8))) & 0xFF);
				
				if (b > 0)
				{
					ret[i] = b;
					len++;
				}
				else
				{
					break;
				}
			}
			
			if (len != ret.Length)
			{
				byte[] ret2 = new byte[len];
				int offset = ret.Length - len;
				for (int i = 3; i > - 1; i--)
				{
					if (ret[i] != 0)
					{
						ret2[i - offset] = ret[i];
					}
					else
					{
						break;
					}
				}
				ret = ret2;
			}
			
			return ret;
		}
	}
}
