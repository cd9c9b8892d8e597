/*
 * Encrypts strings with an RSA public key read from an embedded resource and returns the
 * ciphertext as comma-separated decimal byte values. The constructor loads the key into static
 * state that all instances share. At least one instance must therefore be built before the static
 * Encrypt is called, since rsa stays null until then. Encrypt takes a lock around the shared
 * provider.
 */
namespace Dalteren.Common
{
    using System;    
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.IO;
    public class RSAEncryptor
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(RSAEncryptor));
        private static string _publicKey;
        private static UnicodeEncoding _encoder = new UnicodeEncoding();

        private static RSACryptoServiceProvider rsa = null;
        private static Object syncLock = new object();

        /// <summary>
        /// Reads the resource named solutionName + ".publickey.xml" from the entry assembly, or
        /// from the calling assembly when there is no entry assembly. Any exception, such as a
        /// missing resource, is logged and swallowed, so a failed load leaves Encrypt without the
        /// intended key.
        /// </summary>
        public RSAEncryptor(string solutionName)
        {
            _publicKey = "";
            try
            {
                
                Assembly assembly = Assembly.GetEntryAssembly();
                if (null == assembly)
                    assembly = Assembly.GetCallingAssembly();

                string[] resList = assembly.GetManifestResourceNames();
                using (Stream stream = assembly.GetManifestResourceStream(solutionName + ".publickey.xml"))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        _publicKey = reader.ReadToEnd();
                    }
                }                
                CspParameters cspParams = new CspParameters() { KeyContainerName = "123456" };
                rsa = new RSACryptoServiceProvider(cspParams);
                rsa.FromXmlString(_publicKey);
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
        }

        public static string Encrypt(string data)
        {
            if (data == null)
            {
                return null;
            }
            if (LOG.IsDebugEnabled)
                LOG.Debug("{0}", new object[] { " -------- ", " -------- " });
            // UnicodeEncoding gives UTF-16 little-endian bytes with no byte order mark, two bytes
            // for each character of data, and those are what get encrypted.
            var dataToEncrypt = _encoder.GetBytes(data);

            byte[] result = null;

            lock (syncLock)
            {
                // Passing false selects PKCS#1 v1.5 padding instead of OAEP. Input longer than the
                // key size allows makes Encrypt throw, and the exception is not caught here.
                result = rsa.Encrypt(dataToEncrypt, false).ToArray();
            }
            int length = result.Count();
            int itemsProcessed = 0;
            StringBuilder builder = new StringBuilder();

            // Writes each byte as a decimal number, with a comma after every byte except the last.
            // For example, bytes 7, 200 and 0 become "7,200,0".
            foreach (var item in result)
            {
                itemsProcessed++;
                builder.Append(item);
                if (itemsProcessed < length)
                    builder.Append(",");
            }
            if (LOG.IsDebugEnabled)
                LOG.Debug("{0}", new object[] { "Encrypted Data", " -------- " });
            return builder.ToString();
        }
    }
}
