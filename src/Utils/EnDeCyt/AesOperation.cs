using System;
using System.Security.Cryptography;
using System.Text;

namespace IXVEVO.Vision.Utils.EnDeCyt
{
    /// <summary>
    /// This class encrypts and decrypts text with AES and a 32-character key.
    /// The encrypted text is Base64 of the random IV followed by the cipher.
    /// </summary>
    public class AesOperation
    {
        /// <summary>
        /// This method encrypts the text with the key
        /// </summary>
        /// <returns>Encrypted text in Base64</returns>
        public string Encrypt(string key, string plainText)
        {
            using(Aes aes = Aes.Create())
            {
                // The key must be 16, 24 or 32 bytes once UTF-8 encoded, or setting Key throws.
                aes.Key = Encoding.UTF8.GetBytes(key);
                // aes.IV is random per Aes instance, so the same text encrypts differently each
                // time. Example: "SN-0005" pads to 16 bytes, plus a 16-byte IV gives 32 bytes, or
                // 44 Base64 characters.
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                byte[] output = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(output, 0);
                cipher.CopyTo(output, aes.IV.Length);
                return Convert.ToBase64String(output);
            }
        }

        /// <summary>
        /// This method decrypts the Base64 text that Encrypt made with the key
        /// </summary>
        /// <returns>Decrypted text</returns>
        public string Decrypt(string key, string cipherText)
        {
            byte[] input = Convert.FromBase64String(cipherText);
            using(Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                // Block size 128 bits gives the 16-byte IV that Encrypt put first.
                int ivLength = aes.BlockSize / 8;
                byte[] plain = aes.DecryptCbc(input.AsSpan(ivLength), input.AsSpan(0, ivLength));
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
