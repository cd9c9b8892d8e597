/*
 * Defines a base client for remote file stores that holds connection settings and declares six
 * file operations, along with FTP and SFTP subclasses and a small factory. In both subclasses only
 * UploadFile does real work, and the other operations throw NotSupportedException. FtpClient uses
 * Authenticate to build one FtpWebRequest per path, which it uses to walk and create the target
 * folder chain and then push the file. SFtpClient connects with SSH.NET using a key file or
 * password, accepts the server key only if it matches the one recorded for that host and port,
 * creates folders from the root, and uploads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Windows.Forms.VisualStyles;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using Dalteren.Common;

namespace DalteRen.ExternalStore
{
    //abstract class
    public abstract class ExternalStoreClient
    {
        private string host;
        private int port;
        private string username;
        private string password;
        private string mode;
        /// <summary>
        /// Url is set only by the three-argument constructor; in that case Host stays null and Port
        /// stays 0.
        /// </summary>
        private string url;
        private string token;

        public string Host { get => host; set => host = value; }
        public int Port { get => port; set => port = value; }
        public string Username { get => username; set => username = value; }
        public string Password { get => password; set => password = value; }
        public string Mode { get => mode; set => mode = value; }
        public string Url { get => url; set => url = value; }
        public string Token { get => token; set => token = value; }
       
        // abstract methods
        public abstract object Authenticate(string config);
        public abstract void DownloadFile(string from, string to);
        public abstract void UploadFile(string from, string to);
        public abstract void DeleteFolder(string folder);
        public abstract void DeleteFile(string file);
        public abstract void MoveFile(string from, string to);

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ExternalStoreClient(string host, int port, string username, string password)
        {
            this.Host = host;
            this.Port = port;
            this.Username = username;
            this.Password = password;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ExternalStoreClient(string host, int port) : this(host, port, null, null)
        {

        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ExternalStoreClient(string url, string username, string password)
        {
            this.Url = url;
            this.Username = username;
            this.Password = password;
        }

    }

    public class FtpClient : ExternalStoreClient
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(FtpClient));

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FtpClient(string host, int port, string username, string password) : base(host, port, username, password)
        {
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Authenticate(string config)
        {
            string ftpHost = Host + (Port > 0 ? ":" + Port : "");

            string uriStr = "ftp://" + ftpHost + "/" + config;

            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(uriStr);
            ftpRequest.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.CacheIfAvailable);

            if (this.Username != null)
            {
                ftpRequest.Credentials = new NetworkCredential(this.Username, this.Password);
            }

            // Each request closes its connection when it is done and transfers in binary mode over
            // a passive data connection.
            ftpRequest.KeepAlive = false;
            ftpRequest.UseBinary = true;
            ftpRequest.UsePassive = true;

            return ftpRequest;

        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeleteFile(string file)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeleteFolder(string folder)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DownloadFile(string from, string to)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void MoveFile(string from, string to)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void UploadFile(string from, string to)
        {
            try
            {

                if (CreateSubFtpDirectory(to))
                {
                    FileInfo fileInfo = new FileInfo(from);

                    // For example, from "C:\exp\r.csv" with to "a/b" targets "a/b/r.csv" on the
                    // server.
                    FtpWebRequest ftp = (FtpWebRequest)this.Authenticate(to + "/" + fileInfo.Name);
                    ftp.Method = WebRequestMethods.Ftp.UploadFile;


                    using (FileStream fileStream = new FileStream(from, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // The whole file is read into memory, and the array is sized from the
                        // stream length.
                        byte[] fileContents = new byte[fileStream.Length];
                        fileStream.Read(fileContents, 0, fileContents.Length);
                        fileStream.Close();

                        Stream requestStream = ftp.GetRequestStream();
                        requestStream.Write(fileContents, 0, fileContents.Length);
                        requestStream.Flush();
                        requestStream.Close();
                    }

                    // Getting the response completes the upload; a failure status from the server
                    // surfaces here as a WebException, which the catch below logs.
                    FtpWebResponse response = (FtpWebResponse)ftp.GetResponse();

                    if (response != null)
                    {
                        response.Close();
                    }

                }
                else
                {
                    throw new Exception("Problem trying to create FTP folder structure");
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateSubFtpDirectory(string dirPath)
        {
            //get all sub directories from front to end
            string[] subDir = dirPath.Split('/');
            string subPath = "";

            foreach (string sub in subDir)
            {
                subPath = subPath + sub + "/";
                try
                {
                    FtpWebRequest ftp = (FtpWebRequest)this.Authenticate(subPath);
                    ftp.Method = WebRequestMethods.Ftp.ListDirectory;
                    // Any WebException, not only a missing folder, leads to an attempt to create
                    // the folder.
                    FtpWebResponse response = (FtpWebResponse)ftp.GetResponse();
                    response.Close();
                }
                catch (WebException)
                {
                    try
                    {
                        FtpWebRequest mkdir = (FtpWebRequest)this.Authenticate(subPath);
                        mkdir.Method = WebRequestMethods.Ftp.MakeDirectory;
                        ((FtpWebResponse)mkdir.GetResponse()).Close();
                    }
                    catch (WebException e)
                    {
                        LOG.Error(e);
                        return false;
                    }
                }

            }
            // Reached once every segment was found or created.
            return true;

        }
    }


    public class SFtpClient : ExternalStoreClient
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(SFtpClient));
        /// <summary>
        /// When this path is non-empty, key authentication is used instead of the password.
        /// </summary>
        private string m_privateKeyFilePath;

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SFtpClient(string host, int port, string username, string password, string privateKeyFilePath) : base(host, port, username, password)
        {
            m_privateKeyFilePath = privateKeyFilePath;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Authenticate(string config)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeleteFile(string file)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeleteFolder(string folder)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DownloadFile(string from, string to)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void MoveFile(string from, string to)
        {
            throw new NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void UploadFile(string from, string to)
        {
            try
            {
                List<AuthenticationMethod> auth = new List<AuthenticationMethod>();

                if (!String.IsNullOrEmpty(m_privateKeyFilePath))
                {
                    PrivateKeyFile privateKeyFile = new PrivateKeyFile(m_privateKeyFilePath, Password);
                    auth.Add(new PrivateKeyAuthenticationMethod(Username, privateKeyFile));
                }
                else if (!String.IsNullOrEmpty(Password))
                {
                    auth.Add(new PasswordAuthenticationMethod(Username, Password));
                }

                using (SftpClient client = new SftpClient(new ConnectionInfo(Host, Port, Username, auth.ToArray())))
                {
                    // The server's key must be the one first recorded for this host and port.
                    client.HostKeyReceived += (sender, e) => e.CanTrust = IsKnownHostKey(e.FingerPrintSHA256);
                    // Connect raises HostKeyReceived, and the connection is refused when the
                    // handler sets CanTrust to false.
                    client.Connect();

                    // Folders are created before the file is opened, so a local read error can
                    // still leave newly created remote folders behind.
                    CreateDirectoryRecursively(client, to);

                    using (FileStream fs = System.IO.File.OpenRead(from))
                    {
                        FileInfo fileInfo = new FileInfo(from);
                        // For example, from "C:\exp\r.csv" with to "/in/x" uploads to
                        // "/in/x/r.csv".
                        client.UploadFile(fs, to + "/" + fileInfo.Name);
                    }

                    client.Disconnect();
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Trust on first use: the first key seen for Host:Port is recorded beside the store settings,
        /// and any other key is refused after that.
        /// </summary>
        private bool IsKnownHostKey(string fingerPrint)
        {
            // The file path comes from the persistence service, built from the configuration
            // folder name, the base name "KnownHosts" and the extension "txt".
            string knownHostsFile = ServiceFactory.FilePersistenceService.GetSystemFilePath(Manager.ConfigurationStrings.FolderName, "KnownHosts", "txt");
            // The trailing space keeps the entry for "srv:22 " from matching a line that starts
            // with "srv:2222 ".
            string entry = Host + ":" + Port + " ";
            // A missing file counts as no record, and only the first matching line is used.
            string recorded = System.IO.File.Exists(knownHostsFile) ? Array.Find(System.IO.File.ReadAllLines(knownHostsFile), line => line.StartsWith(entry)) : null;
            if (recorded == null)
            {
                // The first key seen is appended and trusted; AppendAllText creates the file if it
                // does not exist yet.
                System.IO.File.AppendAllText(knownHostsFile, entry + fingerPrint + Environment.NewLine);
            }
            // Returns true on first use, or when the recorded line equals host, port and this
            // fingerprint exactly.
            return recorded == null || recorded == entry + fingerPrint;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateDirectoryRecursively(SftpClient client, string path)
        {
            string currentPath = "";

            if (!String.IsNullOrEmpty(path) && path[0] == '/')
            {
                path = path.Substring(1);
            }

            while (!String.IsNullOrEmpty(path))
            {
                int indexOfSeparator = path.IndexOf('/');
                currentPath += "/";

                if (indexOfSeparator >= 0)
                {
                    currentPath += path.Substring(0, indexOfSeparator);
                    path = path.Substring(indexOfSeparator + 1);
                }
                else
                {
                    currentPath += path;
                    path = "";
                }

                try
                {
                    SftpFileAttributes attr = client.GetAttributes(currentPath);

                    if (!attr.IsDirectory)
                    {
                        // This exception is not the not-found type caught below, so it propagates
                        // to UploadFile, which logs and rethrows it.
                        throw new Exception("Problem creating directory, target already exists as a file");
                    }
                }
                catch (Renci.SshNet.Common.SftpPathNotFoundException)
                {
                    client.CreateDirectory(currentPath);
                }

            }
        }
    }

    
    public class ExternalStoreManager
    {
        

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static EmailClient GetEmailClient(string host, int port, string username, string password)
        {
            return new EmailClient(host, port, username, password);
        }


        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ExternalStoreClient GetFtpClient(string host, int port, string username, string password)
        {
            return new FtpClient(host, port, username, password);
        }

    }


}
