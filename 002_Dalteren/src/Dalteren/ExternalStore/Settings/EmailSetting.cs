/*
 * Serializable SMTP settings: server, port, credentials and an SSL flag. The port is kept as text,
 * so it must be parsed before it is passed to EmailClient, which takes an int.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
	[Serializable]
	public class EmailSetting
	{
		private string sMTPServer;

		public string SMTPServer
		{
			get { return sMTPServer; }
			set { sMTPServer = value; }
		}

		private string sMTPPort;

		public string SMTPPort
		{
			get { return sMTPPort; }
			set { sMTPPort = value; }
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

		private bool sSL;

		public bool SSL
		{
			get { return sSL; }
			set { sSL = value; }
		}

	}
}
