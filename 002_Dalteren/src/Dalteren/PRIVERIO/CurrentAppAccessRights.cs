/*
 * Holds three settings about the running application's access, two yes/no flags and a user name,
 * each in a private field that its property reads and writes without checks, so a new instance
 * reports false, false and null.
 */
namespace Dalteren.PRIVERIO
{
    public class CurrentAppAccessRights
    {
        bool IsAutomaticLoginAllowedField;
        public bool IsAutomaticLoginAllowed
        {
            get
            {
                return IsAutomaticLoginAllowedField;
            }
            set
            {
                this.IsAutomaticLoginAllowedField = value;
            }
        }

        bool IsPersonalDataAccessAllowedField;
        public bool IsPersonalDataAccessAllowed
        {
            get
            {
                return IsPersonalDataAccessAllowedField;
            }
            set
            {
                this.IsPersonalDataAccessAllowedField = value;
            }
        }

        /// <summary>
        /// Nothing here links this name to IsAutomaticLoginAllowed, so it can be set or null
        /// whatever that flag says.
        /// </summary>
        string AutomaticLoginUserNameField;
        public string AutomaticLoginUserName
        {
            get
            {
                return  AutomaticLoginUserNameField;
            }
            set
            {
                this.AutomaticLoginUserNameField = value;
            }
        }


    }
}
