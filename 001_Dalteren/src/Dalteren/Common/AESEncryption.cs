using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dalteren.Common
{
    /// <summary>
    /// AES encryption of the application's own files and log texts, and of the files of an issue
    /// report under a one-time password.
    /// </summary>
    public class AESEncryption
    {
        private static readonly string PASSWORD = "Dalteren.Common.AESEncryption";
        private static readonly byte[] SALT = Encoding.UTF8.GetBytes("Dalteren-Salt-01");
        private static readonly int ITERATIONS = 10000;

        /// <summary>
        /// Returns Base64 of the random IV followed by the cipher text. A null text gives null.
        /// </summary>
        public static string EncryptText(string text)
        {
            if (text == null)
                return null;
            using (Aes aes = CreateAes(PASSWORD, SALT))
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    crypto.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Log variant of EncryptText, used on request and response texts.
        /// </summary>
        public static string EncryptText_1(string text)
        {
            return EncryptText(text);
        }

        public static string DecryptText(string encryptedText)
        {
            if (encryptedText == null)
                return null;
            byte[] data = Convert.FromBase64String(encryptedText);
            using (Aes aes = CreateAes(PASSWORD, SALT))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (MemoryStream input = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Writes outputFolder\name.aes: a random salt, the IV, then the file encrypted with a key
        /// derived from the password and the salt.
        /// </summary>
        public static void FileEncrypt(string inputFile, string outputFolder, string password)
        {
            byte[] salt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            string outputFile = Path.Combine(outputFolder, Path.GetFileName(inputFile) + ".aes");
            using (Aes aes = CreateAes(password, salt))
            using (FileStream output = new FileStream(outputFile, FileMode.Create))
            {
                output.Write(salt, 0, salt.Length);
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (FileStream input = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
                    input.CopyTo(crypto);
            }
        }

        private static Aes CreateAes(string password, byte[] salt)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, salt, ITERATIONS))
                aes.Key = key.GetBytes(32);
            aes.GenerateIV();
            return aes;
        }
    }
}
