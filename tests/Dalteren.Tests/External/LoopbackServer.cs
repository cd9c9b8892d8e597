/*
 * Starts a server process bound to the loopback address for one test and stops it on Dispose. Each
 * static factory prepares what its server needs (folders, keys, a config file), picks a port with
 * FreePort and passes the command line to the private constructor. The constructor starts the
 * process, gathers stdout and stderr into one buffer, and polls the port with TCP connects until
 * one succeeds, so a returned instance can already be reached. If the process exits or 20 seconds
 * pass first, the instance disposes itself and throws with the captured output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Dalteren.Tests
{
    /// <summary>
    /// A real FTP (pyftpdlib), SMTP (aiosmtpd) or SFTP (OpenSSH) server from the Debian packages,
    /// started on 127.0.0.1 at a free port for one test and killed at Dispose.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        /// <summary>
        /// Owned by this instance: Dispose kills it if it is still running and then disposes it.
        /// </summary>
        private readonly Process process;
        /// <summary>
        /// Both output handlers append to it from reader threads, so every append locks it; its
        /// text is read only for the start-up failure message.
        /// </summary>
        private readonly StringBuilder output = new StringBuilder();

        public int Port { get; }

        private LoopbackServer(int port, string fileName, string arguments)
        {
            Port = port;
            process = new Process
            {
                StartInfo = new ProcessStartInfo(fileName, arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
            // A null Data marks the end of a stream, and AppendLine(null) then adds only a
            // newline.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            // Reading both pipes asynchronously keeps them drained, so the child never blocks
            // writing to a full pipe buffer.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // A wall-clock deadline with 100 ms sleeps between connection attempts, which allows
            // roughly 200 attempts in all.
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!Accepts(port))
            {
                // An exited process will never open the port, so this fails at once instead of
                // waiting out the deadline.
                if (process.HasExited || DateTime.Now > until)
                {
                    // The caller gets no instance to dispose when the constructor throws, so the
                    // process is killed and released here.
                    Dispose();
                    throw new InvalidOperationException(fileName + " did not start: " + output);
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Uses the absolute interpreter path when it exists and otherwise lets the OS look python3
        /// up on PATH.
        /// </summary>
        private static string Python => File.Exists("/usr/bin/python3") ? "/usr/bin/python3" : "python3";

        /// <summary>FTP server rooted at <paramref name="root"/>, writable by user/password.</summary>
        public static LoopbackServer Ftp(string root, string user, string password)
        {
            int port = FreePort();
            // The -w flag gives the user write access. The root is quoted but the user and
            // password are not, so those two must contain no spaces.
            return new LoopbackServer(port, Python, string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -d \"{1}\" -w -u {2} -P {3}", port, root, user, password));
        }

        /// <summary>SMTP server that stores every mail it accepts in the Maildir <paramref name="maildir"/>.</summary>
        public static LoopbackServer Smtp(string maildir)
        {
            // A Maildir needs these three subfolders. CreateDirectory leaves existing folders
            // alone, so a folder that is already set up is accepted.
            foreach (string sub in new[] { "tmp", "new", "cur" })
                Directory.CreateDirectory(Path.Combine(maildir, sub));
            int port = FreePort();
            // The -n flag skips aiosmtpd's setuid step, -l sets the listen address, and the
            // Maildir path is given as the handler class's argument.
            return new LoopbackServer(port, Python, string.Format("-m aiosmtpd -n -l 127.0.0.1:{0} -c aiosmtpd.handlers.Mailbox \"{1}\"", port, maildir));
        }

        /// <summary>SFTP server that lets the current user in with the key written to <paramref name="userKey"/>.</summary>
        public static LoopbackServer Sftp(string dir, out string userKey)
        {
            Directory.CreateDirectory(dir);
            string hostKey = Path.Combine(dir, "host_ed25519");
            userKey = Path.Combine(dir, "user_ed25519");
            // Both keys are generated with an empty passphrase, so neither sshd nor the client has
            // to prompt for one.
            Run("ssh-keygen", string.Format("-q -t ed25519 -N \"\" -f \"{0}\"", hostKey));
            Run("ssh-keygen", string.Format("-q -t ed25519 -N \"\" -f \"{0}\"", userKey));
            // The user's public key becomes the only authorized key. File.Copy without overwrite
            // throws if authorized_keys already exists, so dir must not have been used before.
            File.Copy(userKey + ".pub", Path.Combine(dir, "authorized_keys"));
            // sshd started as root wants its privilege separation directory.
            if (Environment.UserName == "root")
                Directory.CreateDirectory("/run/sshd");

            int port = FreePort();
            string config = Path.Combine(dir, "sshd_config");
            // Every path in the config points inside dir, so the server uses no system-wide host
            // keys or settings. StrictModes no skips sshd's ownership checks on these files, and
            // internal-sftp serves SFTP inside the server process.
            File.WriteAllText(config, string.Join("\n",
                "Port " + port,
                "ListenAddress 127.0.0.1",
                "HostKey " + hostKey,
                "PidFile " + Path.Combine(dir, "sshd.pid"),
                "AuthorizedKeysFile " + Path.Combine(dir, "authorized_keys"),
                "StrictModes no",
                "PasswordAuthentication no",
                "KbdInteractiveAuthentication no",
                "PubkeyAuthentication yes",
                "PermitRootLogin prohibit-password",
                "UsePAM no",
                "Subsystem sftp internal-sftp") + "\n");
            // The -D flag keeps sshd in the foreground so that this Process object tracks it and
            // Kill stops it. The -e flag sends its log to stderr, which ends up in the output
            // buffer.
            return new LoopbackServer(port, "/usr/sbin/sshd", string.Format("-D -e -f \"{0}\"", config));
        }

        /// <summary>
        /// Binding port 0 lets the OS pick a free port. The listener is stopped before returning so
        /// that the server can bind the same number.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool Accepts(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // Any completed connect counts as ready. A refused connect raises
                    // SocketException and reads as not yet listening.
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static void Run(string fileName, string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false }))
            {
                // Waits at most 30 seconds. A timeout and a non-zero exit code both throw, and the
                // message carries the command line.
                if (!p.WaitForExit(30000) || p.ExitCode != 0)
                    throw new InvalidOperationException(fileName + " " + arguments + " failed");
            }
        }

        public void Dispose()
        {
            // The catch swallows the InvalidOperationException these Process calls raise when no
            // process is associated, so Dispose, which the constructor also calls, does not throw.
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    // Waits up to 5 seconds for the killed process to end before its handle is
                    // released.
                    process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
        }
    }
}
