/*
 * Uploads files to an FTP server with FtpWebRequest, while download, move and delete throw
 * NotSupportedException. Authenticate builds a request for a path under the server root, and both
 * UploadFile and CreateSubFtpDirectory start from it. UploadFile first creates each directory
 * level of the target. It then sends the whole file in one request into that directory under its
 * own name. Upload errors are logged and rethrown; a failure to create a directory becomes a false
 * result, which UploadFile turns into an exception.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using Dalteren.Common;

namespace DalteRen.ExternalStore
{
	public class FtpClient : ExternalStoreClient
    {
		#region Private variables
		private static SystemLogger LOG = SystemLogger.getLogger(typeof(FtpClient));
		#endregion

		#region Constructor
		
		public FtpClient(string host, int port, string username, string password) : base(host, port, username, password)
        {
           
        }
        #endregion


		#region Methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Authenticate(string config)
        {
            string uri = Host + (Port > 0 ? ":" + Port : "");
            FtpWebRequest req = (FtpWebRequest)WebRequest.Create("ftp://" + uri + "/" + config);
            req.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.CacheIfAvailable);

            // With a null Username no credentials are set here.
            if(Username != null)
                req.Credentials = new NetworkCredential(Username, Password);

            // Each request closes its connection when done and transfers in binary mode, so bytes
            // arrive unchanged. It also uses passive mode, where the client opens the data
            // connection.
            req.KeepAlive = false;
            req.UseBinary = true;
            req.UsePassive = true;

            return req;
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
                if (CreateSubFtpDirectory(to))
                {

                    FileInfo file = new FileInfo(from);
                    // The target is the directory plus the local file name, e.g. from "C:\x\r.csv"
                    // and to "out" give "out/r.csv".
                    var request = (FtpWebRequest)Authenticate(to + "/" + file.Name);
                    request.Method = WebRequestMethods.Ftp.UploadFile;
                    using (FileStream fs = new FileStream(from, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // The whole file is read into memory before the request stream is opened.
                        byte[] fileContents = new byte[fs.Length];
                        fs.Read(fileContents, 0, fileContents.Length);
                        fs.Close();
                        // copy the file contents to ftp stream
                        Stream requestStream = request.GetRequestStream();
                        requestStream.Write(fileContents, 0, fileContents.Length);
                        requestStream.Flush();
                        requestStream.Close();
                    }

                    // Getting the response completes the transfer and reports a server error as a
                    // WebException.
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                    if (response != null)
                        response.Close();
                }
                else
                    throw new Exception("Cannot create subdirectories multiple levels");
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                throw;
            }
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool CreateSubFtpDirectory(string dirPath)
        {
			var dirset = dirPath.Split('/');
			string dir = "";
			foreach (var d in dirset)
            {
				// Each pass adds one level, e.g. "a/b" yields "a/" first and then yields
				// "a/b/".
				dir += d + "/";

				try
				{
					var request = (FtpWebRequest)Authenticate(dir);
					request.Method = WebRequestMethods.Ftp.MakeDirectory;
					FtpWebResponse response = (FtpWebResponse)request.GetResponse();
					response.Close();
				}
				catch (WebException ex)
				{
					var exResponse = ex.Response as FtpWebResponse;
					// Status 550 is taken to mean the directory already exists, so the loop moves
					// on to the next level. Any other WebException is logged and ends the walk
					// with false. Other exception types are not caught and reach the caller.
					if (exResponse != null && exResponse.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
					{
						exResponse.Close();
						continue;
					}
					LOG.Error(ex);

					return false;
				}
            }
			// Reached once every level has been created or already exists.
			return true;
		}
        #endregion
    }
}
