/*
 * Serializable SMTP settings: server, port, user name, password and an SSL flag. The accessors do
 * no validation. SMTPPort is kept as text, while EmailClient's constructor takes an int, so the
 * value must be converted before a client is built from these settings.
 */
using System;

namespace DalteRen.ExternalStore.Settings
{
    [Serializable()]
    public class EmailSetting
    {
        private string sMTPServer;
        private string sMTPPort;
        private string username;
        private string password;
        /// <summary>
        /// SSL defaults to false until it is set.
        /// </summary>
        private bool sSL;


        public string SMTPServer
        {
            get
            {
                return sMTPServer;
            }

            set
            {
                sMTPServer = value;
            }
        }

        /// <summary>
        /// The port is stored as a string, so values such as "" or "abc" are accepted here and fail
        /// only when they are converted.
        /// </summary>
        public string SMTPPort
        {
            get
            {
                return sMTPPort;
            }

            set
            {
                sMTPPort = value;
            }
        }

        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
            }
        }

        public bool SSL
        {
            get
            {
                return sSL;
            }

            set
            {
                sSL = value;
            }
        }
    }
}
