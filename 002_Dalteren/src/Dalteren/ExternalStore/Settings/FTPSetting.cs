/*
 * Serializable FTP connection settings. As in EmailSetting, the port is a string and must be
 * parsed to the int that FtpClient and ExternalStoreManager expect.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
	[Serializable]
	public class FTPSetting
	{
		private string host;

		public string Host
		{
			get { return host; }
			set { host = value; }
		}

		private string port;

		public string Port
		{
			get { return port; }
			set { port = value; }
		}

		private string username;

		public string Username
		{
			get { return username; }
			set { username = value; }
		}

		private string password;

		public string Password
		{
			get { return password; }
			set { password = value; }
		}
	}
}
