/*
 * Sends one mail message over SMTP to a recipient string, optionally with files attached. The
 * host, port, credentials and SSL flag live on the instance; the constructor sets the first four,
 * and Ssl has to be set through its property before sending. Nothing is contacted until SendEmail
 * runs. The shorter overload passes a null attachment list to the full one.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.IO;
using System.Collections.Generic;

namespace DalteRen.ExternalStore
{
    public class EmailClient
    {
        private string host;
        private int port;
        private string username;
        private string password;
        private string mode;
        private bool ssl;
        private bool tls;

        public string Host { get => host; set => host = value; }
        public int Port { get => port; set => port = value; }
        public string Username { get => username; set => username = value; }
        public string Password { get => password; set => password = value; }
        public string Mode { get => mode; set => mode = value; }
        public bool Ssl { get => ssl; set => ssl = value; }
        public bool Tls { get => tls; set => tls = value; }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EmailClient(string host, int port, string username, string password)
        {
            this.Host = host;
            this.Port = port;
            this.Username = username;
            this.Password = password;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendEmail(string from, string to, string subject, string content, List<string> attachements)
        {
            MailMessage mail = new MailMessage();
            SmtpClient client = new SmtpClient(this.Host);
            client.DeliveryMethod = SmtpDeliveryMethod.Network;

            //Setting From and To
            mail.From = new MailAddress(from);
            mail.To.Add(to);
            mail.Subject = subject;
            // A null body becomes an empty string.
            mail.Body = (content ?? "");

            // Turning default credentials off makes the client use the NetworkCredential assigned
            // below rather than the process's own login.
            client.UseDefaultCredentials = false;

            // If any attachment fails to open, the loop stops there and the error is thrown to
            // the caller; no mail is sent.
            try
            {
                if (attachements != null)
                {
                    foreach (string file in attachements)
                    {
                        Attachment data;
                        FileInfo fileInfo = new System.IO.FileInfo(file);
                        // FileShare.ReadWrite lets a file be attached while another process still
                        // has it open for writing; the attachment is named by file name only, so
                        // "C:\out\report.csv" is sent as "report.csv".
                        data = new System.Net.Mail.Attachment(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), fileInfo.Name);
                        mail.Attachments.Add(data);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            client.Port = this.Port;
            client.Credentials = new NetworkCredential(this.Username, this.Password);
            client.EnableSsl = this.Ssl;
            client.Send(mail);
            // Disposing the message also disposes its attachments, which closes the file streams
            // opened in the loop.
            mail.Dispose();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(
                        System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SendEmail(string from, string to, string subject, string content)
        {
            // A null list skips the attachment loop entirely.
            this.SendEmail(from, to, subject, content, null);
        }

    }
}
