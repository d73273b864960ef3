/*
 * Encrypts text to Base64 and decrypts it back. Both directions build their Aes from the same
 * setting, so text encrypted in one application decrypts in another only when both use the same
 * key phrase.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TAP.Utility.Security
{
    /// <summary>
    /// Reversible encryption of text: AES under the key phrase of the appSetting
    /// "CryptographyKey", with a fixed IV, so the same text always gives the same result.
    /// </summary>
    public static class Cryptography
    {
        public static string EncryptData(string data)
        {
            using (var aes = CreateAes())
            using (var encryptor = aes.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(data);
                // Aes.Create defaults to CBC with PKCS7 padding, so an empty string still gives
                // one 16-byte block, which is 24 Base64 characters.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string DecryptData(string data)
        {
            using (var aes = CreateAes())
            using (var decryptor = aes.CreateDecryptor())
            {
                var cipher = Convert.FromBase64String(data);
                // Text that is not Base64 throws FormatException; a different key phrase can throw
                // CryptographicException or give garbled text.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes()
        {
            using (var sha = SHA256.Create())
            {
                // SHA-256 of the phrase gives 32 bytes, so this is AES-256. The phrase is read
                // through AppSettingCache, so a change after the first read is not seen.
                var key = sha.ComputeHash(Encoding.UTF8.GetBytes(AppSettingCache.Get("CryptographyKey", "TAP")));
                var aes = Aes.Create();
                aes.Key = key;
                // The IV is the first 16 bytes of the hash of the key, so it depends only on the
                // key phrase.
                aes.IV = sha.ComputeHash(key).Take16();
                return aes;
            }
        }

        private static byte[] Take16(this byte[] bytes)
        {
            var result = new byte[16];
            Array.Copy(bytes, result, 16);
            return result;
        }
    }
}
