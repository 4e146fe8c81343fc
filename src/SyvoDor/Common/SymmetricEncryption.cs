using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SyvoDor.Common
{
    /// <summary>
    /// Encrypts the password that the Installer stores in WidgetSettings.xml, and decrypts it for
    /// the sign-in. AES with a key derived from the widget's own passphrase; the random IV is kept
    /// in front of the cipher text, and the whole is written as Base64.
    /// </summary>
    public static class SymmetricEncryption
    {
        private const string Passphrase = "SyvoDor.Widget.UserSettings";
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("SyvoDor.Common.Salt");

        /// <summary>
        /// Derived once: every reload of the settings decrypts the password.
        /// </summary>
        private static readonly byte[] Key = DeriveKey();

        private static byte[] DeriveKey()
        {
            using (var derived = new Rfc2898DeriveBytes(Passphrase, Salt, 10000))
            {
                return derived.GetBytes(32);
            }
        }

        private static Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Key = Key;
            return aes;
        }

        public static string Encrypt(string plainText)
        {
            using (var aes = CreateAes())
            using (var output = new MemoryStream())
            {
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decrypt(string cipherText)
        {
            byte[] bytes = Convert.FromBase64String(cipherText);
            using (var aes = CreateAes())
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(bytes, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
