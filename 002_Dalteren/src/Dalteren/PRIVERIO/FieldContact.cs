namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    /// <summary>
    ///     Field Contact
    /// </summary>
    public class FieldContact
    {
        public const string CONTRACT_CLASSIFICATION_EMAIL = "Main Email";
        public const string CONTRACT_CLASSIFICATION_CC = "CC Email";
        public const string CONTACT_CLASSIFICATION_MOBILE = "Mobile";
        public const string CONTACT_CLASSIFICATION_OTHER1 = "Other1";
        public const string CONTACT_CLASSIFICATION_OTHER2 = "Other2";

        /// <summary>
        ///     Initializes a new instance of the <see cref="FieldContact" /> class.
        /// </summary>
        public FieldContact()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FieldContact" /> class.
        /// </summary>
        /// <param name="contactName">contact name</param>
        /// <param name="contactValue">contact value</param>
        /// <param name="relation">field relation</param>
        public FieldContact(string contactName, string contactValue, string relation)
        {
            // All three values are stored as given, with no null or empty check, so a null
            // argument simply leaves that element out of the serialized XML.
            this.ContactName = contactName;
            this.ContactValue = contactValue;
            this.Relation = relation;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FieldContact" /> class.
        /// </summary>
        public FieldContact(string contactName, string contactValue)
        {
            // Relation is not assigned here, so it stays null and XmlSerializer omits the Relation
            // element; use the three-argument overload when the request needs it.
            this.ContactName = contactName;
            this.ContactValue = contactValue;
        }

        /// <summary>
        ///     Gets or sets contact name
        /// </summary>
        [XmlElement(ElementName = "ContactName")]
        public string ContactName { get; set; }

        /// <summary>
        ///     Gets or sets contact value
        /// </summary>
        [XmlElement(ElementName = "ContactValue")]
        public string ContactValue { get; set; }

        /// <summary>
        ///     Gets or sets contact relation
        /// </summary>
        [XmlElement(ElementName = "Relation")]
        public string Relation { get; set; }
    }
}
