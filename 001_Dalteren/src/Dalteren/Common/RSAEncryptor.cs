/*
 * Encrypts strings with an RSA public key and returns the ciphertext as comma-separated decimal
 * bytes. The constructor picks the key, using an embedded resource if one is present and a
 * built-in XML key otherwise, and loads it into a provider held in static fields. Encrypt
 * therefore works only after an instance has been built, and each new instance replaces the shared
 * key.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Dalteren.Common
{
    public class RSAEncryptor
    {
        private static SystemLogger LOG;

        private static string _publicKey;

        private static UnicodeEncoding _encoder;

        private static RSACryptoServiceProvider rsa;

        private static object syncLock;

        static RSAEncryptor()
        {
            LOG = SystemLogger.getLogger(typeof(RSAEncryptor));
            _encoder = new UnicodeEncoding();
            rsa = null;
            syncLock = new object();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RSAEncryptor(String solutionName)
        {
            _publicKey = "<RSAKeyValue><Modulus>x3xJsoMtSfWFcY4Ii7FzbU7UKpp4yrMqnh8ILNnrhiy+ZFdutFia0MA4P5pkac87FZTTQxhTVWD490bESbExDkURJUbiRlHPzF0OcaraG6XmKGxPc3W3DhbBXy0BNJ1R18S91/ZRR+gh8deNqjMKJ048iBmHZoqYh1imp2+A1Hk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

            try
            {
                Assembly assem = Assembly.GetEntryAssembly();
                if (null == assem)
                    assem = Assembly.GetCallingAssembly();
                assem.GetManifestResourceNames();

                // The resource name is the given solution name plus ".public.key"; when no such
                // resource exists the stream is null and the built-in key stays.
                Stream stream = assem.GetManifestResourceStream(solutionName + ".public.key");
                if (stream != null)
                    using (StreamReader reader = new StreamReader(stream))
                        _publicKey = reader.ReadToEnd();

                CspParameters p = new CspParameters();
                p.KeyContainerName = "LA011";
                rsa = new RSACryptoServiceProvider(p);
                rsa.FromXmlString(_publicKey);
            }
            catch (Exception e)
            {
                // Any failure leaves rsa as it was, which is null if no earlier instance set it.
                LOG.Error(e);
            }
        }

        /// <summary>
        /// The UTF-16 bytes of the input are encrypted with PKCS#1 v1.5 padding (false selects it
        /// over OAEP) under a lock shared by all callers. For example, ciphertext bytes 12, 0 and
        /// 255 come out as "12,0,255". Input longer than the key allows throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Encrypt(string data)
        {
            if (data == null)
                return null;

            if (LOG.IsDebugEnabled)
                LOG.Debug(SystemLogger.MSG_PROC_START, new object[] { "Encrypt", "Encrypt" });

            var dataArray = _encoder.GetBytes(data);
            byte[] dataEncrypted = null;
            lock (syncLock)
                dataEncrypted = rsa.Encrypt(dataArray, false).ToArray();

            var length = dataEncrypted.Count();
            var item = 0;
            var sb = new StringBuilder();
            foreach (var x in dataEncrypted)
            {
                item++;
                sb.Append(x);
                if (item < length)
                    sb.Append(",");
            }

            if (LOG.IsDebugEnabled)
                LOG.Debug(SystemLogger.MSG_PROC_START, new object[] { "Encrypt", "Encrypt" });

            return sb.ToString();
        }
    }
}
