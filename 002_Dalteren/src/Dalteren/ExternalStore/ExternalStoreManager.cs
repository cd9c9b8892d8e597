/*
 * Factory methods that create email and FTP clients from host, port and credentials.
 */
namespace DalteRen.ExternalStore
{
	public class ExternalStoreManager
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static EmailClient GetEmailClient(string host, int port, string username,
			string password)
		{
			return new EmailClient(host, port, username, password);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ExternalStoreClient GetFtpClient(string host, int port, string username,
			string password)
		{
			// The client is returned as the base type, so callers see only the ExternalStoreClient
			// operations unless they cast.
			return new FtpClient(host, port, username, password);
		}
	}
}
