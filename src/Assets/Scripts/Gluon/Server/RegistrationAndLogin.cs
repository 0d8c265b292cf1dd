/*
 * Static helpers for hashing and symmetric encryption of strings. EncodeMD5 hashes text to
 * dash-separated hex. The AES pair turns a string into a hex string of ciphertext and back, using
 * HexStringToByteArray to undo the hex step. Both AES calls must be given the same key and IV for
 * the round trip to succeed.
 */
namespace zenmetor.Gluon {
    using System.IO;
    using System.Security.Cryptography;
    using System;
    using System.Text;

    using UnityEngine;


    public static class Common {

        /// <summary>
        /// Encode the input string to MD5. For example, do not send a user's unencrypted password to the server.
        /// </summary>
        /// <param name="originalPassword">String to be encoded into MD5.</param>
        /// <returns>MD5 hash.</returns>
        public static string EncodeMD5(string originalPassword)
        {
            //Declarations
            Byte[] originalBytes;
            Byte[] encodedBytes;
            MD5    md5;

            //Instantiate MD5CryptoServiceProvider, get bytes for original password and compute hash (encoded password)
            md5            = new MD5CryptoServiceProvider ();
            // Encoding.Default depends on the platform, so non-ASCII input can produce different
            // bytes elsewhere. BitConverter.ToString then yields uppercase pairs joined by dashes,
            // which is 47 characters for the 16-byte digest.
            originalBytes  = Encoding.Default.GetBytes (originalPassword);
            encodedBytes   = md5.ComputeHash (originalBytes);

            //Convert encoded bytes back to a 'readable' string
            return BitConverter.ToString (encodedBytes);
        }

        //helper to convert code into byte array
        public static byte[] HexStringToByteArray(String hex)
        {
            // Reads two hex digits per byte: "0A1F" gives 0x0A, 0x1F. An odd length throws when
            // the final Substring runs past the end, and a non-hex digit makes Convert.ToByte
            // throw.
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        #region Encryption Example

        public static string EncryptStringToHexString_AES(string plainText, byte[] Key, byte[] IV)
        {
            // Empty input is rejected with the same ArgumentNullException as null.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("IV");
            // With the Aes.Create defaults, ciphertext is padded to whole 16-byte blocks. A
            // 5-character ASCII string therefore gives 16 bytes, returned as 32 uppercase hex
            // digits without dashes.
            byte[] encrypted;
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // The bytes are read only after the StreamWriter is disposed, because
                        // disposing it flushes the text and closes the CryptoStream, which writes
                        // the final padded block.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }
            //brute force replace the '-' chars
            return BitConverter.ToString(encrypted).Replace("-", string.Empty);
        }

        public static string DecryptStringFromHexString_AES(string cipherHexString, byte[] Key, byte[] IV)
        {
            if (cipherHexString == null || cipherHexString.Length <= 0)
                throw new ArgumentNullException("cipherHexString");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("IV");
            string plaintext = null;
            // Reverses the hex step of the encrypt method. A wrong key or IV, or altered text,
            // usually fails on padding while the stream is read and throws a
            // CryptographicException.
            byte[] cipherText = HexStringToByteArray(cipherHexString);
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return plaintext;
        }
        #endregion


    }
}
