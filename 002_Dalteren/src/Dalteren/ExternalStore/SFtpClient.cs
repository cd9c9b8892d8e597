/*
 * Uploads files over SFTP with SSH.NET. Download, move and delete throw NotSupportedException, and
 * Authenticate returns null, so each upload opens its own connection. An upload picks key-file or
 * password login and checks the server key against a known-hosts file before connecting. It then
 * creates the target directory chain, writes the file under its own name and disconnects. Errors
 * are logged and rethrown.
 */
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalteren.Common;

namespace DalteRen.ExternalStore
{
    public class SFtpClient : ExternalStoreClient
    {
		#region Private variables
		private static SystemLogger LOG = SystemLogger.getLogger(typeof(SFtpClient));

	
		/// <summary>
		/// When this path is non-empty, key login takes precedence over password login.
		/// </summary>
		private string m_privateKeyFilePath = null;
		#endregion

		#region Constructor

		public SFtpClient(string host, int port, string username, string password, string privateKeyFilePath)
			: base(host, port, username, password)
        {
			m_privateKeyFilePath = privateKeyFilePath;
        }
        #endregion


		#region Methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Authenticate(string config)
        {
            return null;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DeleteFile(string file)
		{
			throw new NotSupportedException();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DeleteFolder(string folder)
		{
			throw new NotSupportedException();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DownloadFile(string from, string to)
		{
			throw new NotSupportedException();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void MoveFile(string from, string to)
		{
			throw new NotSupportedException();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void UploadFile(string from, string to)
		{
			try
			{
				List<AuthenticationMethod> authenticationMethods = new List<AuthenticationMethod>();
				if (!string.IsNullOrEmpty(m_privateKeyFilePath))
				{
					// With a key file, Password serves as the key's passphrase rather than as a
					// login password.
					var pKeyFile = new PrivateKeyFile(m_privateKeyFilePath, Password);
					PrivateKeyFile[] keyFiles = new[] { pKeyFile };
					authenticationMethods.Add(new PrivateKeyAuthenticationMethod(Username,keyFiles));	
				}else if (!string.IsNullOrEmpty(Password))
					authenticationMethods.Add(new PasswordAuthenticationMethod(Username, Password));
				// If neither a key file nor a password is given, the connection gets no
				// authentication methods.
				using (var sftp = new SftpClient(new ConnectionInfo(Host, Port, Username, authenticationMethods.ToArray())))
				{
					// The server's key must be the one first recorded for this host and port.
					sftp.HostKeyReceived += (sender, e) => e.CanTrust = IsKnownHostKey(e.FingerPrintSHA256);
					sftp.Connect();
					var path = to;

					CreateDirectoryRecursively(sftp, path);

					using (var strm = File.OpenRead(from))
					{
						FileInfo file = new FileInfo(from);
						// The true argument lets an existing remote file of the same name be
						// overwritten.
						sftp.UploadFile(strm, to + "/" + file.Name, true);
					}
					sftp.Disconnect();
				}
			}
			catch (Exception ex)
			{
				LOG.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Trust on first use: the first key seen for Host:Port is recorded beside the store settings,
		/// and any other key is refused after that.
		/// </summary>
		private bool IsKnownHostKey(string fingerPrint)
		{
			string knownHostsFile = ServiceFactory.FilePersistenceService.GetSystemFilePath(Manager.ConfigurationStrings.FolderName, "KnownHosts", "txt");
			// The trailing space ends the host:port prefix, so for Host "h" and Port 22 the entry
			// "h:22 " does not match a line starting "h:220 ".
			string entry = Host + ":" + Port + " ";
			// Only the first line for this host and port is compared, and the file is read on
			// every key check.
			string recorded = File.Exists(knownHostsFile) ? File.ReadAllLines(knownHostsFile).FirstOrDefault(line => line.StartsWith(entry)) : null;
			if (recorded == null)
				File.AppendAllText(knownHostsFile, entry + fingerPrint + Environment.NewLine);
			// A newly recorded key is trusted at once, while a recorded key must equal the
			// received fingerprint exactly.
			return recorded == null || recorded == entry + fingerPrint;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CreateDirectoryRecursively(SftpClient client, string path)
		{
			string pathWorker = "";
			// path must be non-empty because its first character is read. One leading slash is
			// dropped, so every level is rebuilt from the root.
			if (path[0] == '/')
				path = path.Substring(1);
			// Each pass appends one segment to pathWorker, e.g. "/a/b" gives "/a" and then "/a/b";
			// a trailing slash adds no extra level.
			while (!string.IsNullOrEmpty(path))
			{
				int index = path.IndexOf('/');
				pathWorker += "/";
				if (index >= 0)
				{
					pathWorker += path.Substring(0, index);
					path = path.Substring(index + 1);
				}
				else
				{
					pathWorker += path;
					path = "";
				}

				try
				{
					var attributes = client.GetAttributes(pathWorker);
					// An existing level that is a file stops the walk with an exception that the
					// catch below does not handle.
					if (!attributes.IsDirectory)
						throw new Exception("SFTP path is not a directory and we can't access it");
				}
				catch (SftpPathNotFoundException ex)
				{
					// Only a missing level is created.
					client.CreateDirectory(pathWorker);
				}
			}
		}
		#endregion
    }
}
