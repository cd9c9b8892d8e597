/*
 * Wraps an RSAEncryptor as a service: Start creates it, logging any failure instead of rethrowing,
 * and Encrypt passes strings to it.
 */
using System;
namespace Dalteren.Common
{
  public class EncryptionService : IBaseService
  {
    private RSAEncryptor RSAEncryptor;
    private static SystemLogger LOG = SystemLogger.getLogger(typeof (EncryptionService));

    public void Close()
    {
    }

    public void Shutdown()
    {
    }

    public string Encrypt(string value)
    {
      // Needs a successful Start first; until then the field is null.
      return RSAEncryptor.Encrypt(value);
    }

    public void Start()
    {
      try
      {
        this.RSAEncryptor = new RSAEncryptor();
      }
      catch (Exception ex)
      {
        EncryptionService.LOG.Error(ex);
      }
    }
  }
}
