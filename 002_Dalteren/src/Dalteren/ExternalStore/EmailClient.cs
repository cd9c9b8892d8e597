/*
 * Sends mail over SMTP, with optional file attachments, using connection settings held on the
 * instance. The constructor sets host, port and credentials, and Ssl is set separately. The
 * four-argument SendEmail forwards to the five-argument one with no attachments. That overload
 * builds the message, attaches each file, configures a new SmtpClient from the properties and
 * sends.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.IO;

namespace DalteRen.ExternalStore
{
	public class EmailClient
	{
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

		private bool _ssl;
		public bool Ssl
		{
			get { return _ssl; }
			set { _ssl = value; }
		}

		private bool _tls;
		public bool Tls
		{
			get { return _tls; }
			set { _tls = value; }
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public EmailClient(string host, int port, string username, string password)
		{
			Host = host;
			Port = port;

			Username = username;
			Password = password;
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SendEmail(string from, string to, string subject, string content, List<string> attachements)
		{

			MailMessage mail = new MailMessage();
			// A new SmtpClient is built on each call from Host; port, credentials and SSL are
			// applied further down, before Send.
			System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient(Host);
			smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
			mail.From = new MailAddress(from);
			// MailAddressCollection.Add parses its string, so to may hold several comma-separated
			// addresses.
			mail.To.Add(to);
			mail.Subject = subject;
			// A null body is sent as empty text.
			mail.Body = content == null ? "" : content;

			smtp.UseDefaultCredentials = false;

			try
			{
				// A failure opening any attachment is thrown to the caller, and no mail is sent.
				if (attachements != null)
				{
					foreach (var attachement in attachements)
					{
						System.Net.Mail.Attachment datatoemail;
						FileInfo fileInfo = new FileInfo(attachement);
						// FileShare.ReadWrite lets a file that another process still holds open
						// for writing be attached. The attachment is named by the file name
						// without its folder, e.g. "C:\out\r.csv" becomes "r.csv".
						datatoemail = new System.Net.Mail.Attachment(new FileStream(attachement, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), fileInfo.Name);
						mail.Attachments.Add(datatoemail);
					}
				}
			}
			catch (Exception ex)
			{
				throw;
			}

			smtp.Port = Port;
			smtp.Credentials = new NetworkCredential(Username, Password);
			smtp.EnableSsl = Ssl;

			smtp.Send(mail);

			// Disposing the message also disposes its attachments, which closes the file streams
			// opened above.
			mail.Dispose();
		}



		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SendEmail(string from, string to, string subject, string content)
		{
			SendEmail(from, to, subject, content, null);
		}
	}
}
