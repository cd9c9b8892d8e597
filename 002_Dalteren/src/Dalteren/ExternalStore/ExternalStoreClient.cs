/*
 * Abstract base for remote file stores that holds connection settings and declares the
 * authenticate, upload, download, move and delete operations each store overrides.
 */
namespace DalteRen.ExternalStore
{
	public abstract class ExternalStoreClient
	{
		#region Attributes
		private string _host;
		public string Host
		{
			get { return _host; }
			set { _host = value; }
		}

		private int _port;
		public int Port
		{
			get { return _port; }
			set { _port = value; }
		}

		private string _username;
		public string Username
		{
			get { return _username; }
			set { _username = value; }
		}

		private string _password;
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		private string _mode;
		public string Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		private string _url;
		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}

		/// <summary>
		/// Neither Token nor Mode is set by any constructor here.
		/// </summary>
		private string _token;
		public string Token
		{
			get { return _token; }
			set { _token = value; }
		}
		#endregion

		#region Properties
		#endregion

		#region Constructor
		public ExternalStoreClient(string host, int port, string username, string password)
		{
			Host = host;
			Port = port;

			Username = username;
			Password = password;
		}

		/// <summary>
		/// Leaves Username and Password null, so FtpClient.Authenticate then attaches no
		/// credentials.
		/// </summary>
		public ExternalStoreClient(string host, int port) : this(host, port, null, null)
		{
			
		}

		/// <summary>
		/// For URL-based stores, Host stays null and Port stays 0.
		/// </summary>
		public ExternalStoreClient(string url, string username, string password)
		{
			Url = url;
			Username = username;
			Password = password;
		}
		#endregion

		#region Override methods
		/// <summary>
		/// Returns object so that each store can hand back its own type: FtpClient returns a
		/// configured FtpWebRequest, and SFtpClient returns null.
		/// </summary>
		public abstract object Authenticate(string config);

		public abstract void DownloadFile(string from, string to);

		public abstract void UploadFile(string from, string to);

		public abstract void DeleteFolder(string folder);

		public abstract void DeleteFile(string file);

		public abstract void MoveFile(string from, string to);
		#endregion
	}
}
