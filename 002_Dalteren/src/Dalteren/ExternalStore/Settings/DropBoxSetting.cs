/*
 * Serializable holder for a username, password and folder; it carries values only and does no
 * validation.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
    [Serializable]
    public class DropBoxSetting
    {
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

		private string folder;

		public string Folder
		{
			get { return folder; }
			set { folder = value; }
		}
    }
}
