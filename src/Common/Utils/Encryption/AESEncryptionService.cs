/*
 * Encrypts strings with AES in CBC mode and returns Base64 text, and DecryptString reverses that.
 * The key comes from GetPublicKey and the IV from the first 16 bytes of GetPrivateKey, so both
 * directions need the same subclass values. Decryption turns any failure, such as bad Base64, a
 * wrong key or bad padding, into an empty string.
 */
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using System.Text;
using System;
using System.Security;

namespace Common.Utils.Encryption
{
    public abstract class AESEncryptionService : IAESEncryptionService
    {
        public abstract byte[] GetPublicKey ();
        protected abstract byte[] GetPrivateKey();

        public string EncryptString(string plainText)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            // The key must be 16, 24 or 32 bytes long, or this assignment throws.
            aes.Key = GetPublicKey();
            // AES uses a 16-byte block, so the IV must be exactly 16 bytes.
            aes.IV = GetPrivateKey().Take(16).ToArray();

            MemoryStream memoryStream = new MemoryStream();

            ICryptoTransform encryptor = aes.CreateEncryptor();

            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            // Encoding.Default depends on the platform; decryption uses the same call, so text
            // round-trips only where both ends share it. A null plainText throws here, uncaught.
            var dataToEncrypt = System.Text.Encoding.Default.GetBytes(plainText);

            cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
            // Writes the last padded block; without it the final bytes would never reach the
            // memory stream.
            cryptoStream.FlushFinalBlock();

            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            
            string cipherText = Convert.ToBase64String(cipherTextBytes, 0, cipherTextBytes.Length);

            return cipherText;
        }

        public string DecryptString(string cipherText)
        {
            try
            {
                var aes = Aes.Create();
                aes.Mode = CipherMode.CBC;
                aes.Key = GetPublicKey();
                aes.IV = GetPrivateKey().Take(16).ToArray();

                MemoryStream memoryStream = new MemoryStream();

                ICryptoTransform decryptor = aes.CreateDecryptor();

                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write);

                string decryptedData = string.Empty;

                try
                {
                    byte[] cipherBytes = Convert.FromBase64String(cipherText);

                    cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                    cryptoStream.FlushFinalBlock();

                    byte[] decryptedBytes = memoryStream.ToArray();

                    decryptedData = System.Text.Encoding.Default.GetString(decryptedBytes, 0, decryptedBytes.Length);
                }
                finally
                {
                    memoryStream.Close();
                    cryptoStream.Close();
                }

                return decryptedData;
            }
            catch(Exception)
            {
                return string.Empty;
            }
        }
    }
}
