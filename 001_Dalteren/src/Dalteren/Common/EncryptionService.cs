/*
 * Wraps an RSAEncryptor in the service lifecycle: Start creates it and Encrypt hands strings to
 * it.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Dalteren.Common
{
    public class EncryptionService : IBaseService
    {
        private RSAEncryptor RSAEncryptor = null;
        private static SystemLogger LOG;

        static EncryptionService()
        {
            LOG = SystemLogger.getLogger(typeof(EncryptionService));
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
        }

        /// <summary>
        /// Start must have succeeded first, or RSAEncryptor is still null.
        /// </summary>
        public string Encrypt(string value)
        {
            return RSAEncryptor.Encrypt(value);
        }

        public void Start()
        {
            try
            {
                RSAEncryptor = new RSAEncryptor("Dalteren");
            }
            catch (Exception ex)
            {
                // The error is logged but not rethrown, so a failed Start leaves the encryptor
                // null.
                LOG.Error(ex);
            }
        }
    }
}
