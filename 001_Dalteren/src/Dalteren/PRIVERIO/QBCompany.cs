/*
 * Holds a company record that XmlSerializer reads from or writes as an XML element named
 * CompanyRet. Every property is a plain get/set over its own private field with no checks. None
 * carries an element attribute, so each maps to a child element of the same name as the property.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The root name applies only when this type is the top-level object being serialized; nested
    /// inside another type, the element name comes from the containing member.
    /// </summary>
    [XmlRoot("CompanyRet")]
    public class QBCompany
    {
        /// <summary>
        /// Bound to xs:boolean text, so XmlSerializer accepts true, false, 1 or 0 here and throws
        /// on anything else; an absent element leaves it false.
        /// </summary>
        private bool isSampleCompany;

        public bool IsSampleCompany
        {
            get
            {
                return this.isSampleCompany;
            }
            set
            {
                this.isSampleCompany = value;
            }
        }

        private string companyName;

        public string CompanyName
        {
            get
            {
                return this.companyName;
            }
            set
            {
                this.companyName = value;
            }
        }

        private string legalCompanyName;

        public string LegalCompanyName
        {
            get
            {
                return this.legalCompanyName;
            }
            set
            {
                this.legalCompanyName = value;
            }
        }

        private string phone;

        public string Phone
        {
            get
            {
                return this.phone;
            }
            set
            {
                this.phone = value;
            }
        }

        private string fax;

        public string Fax
        {
            get
            {
                return this.fax;
            }
            set
            {
                this.fax = value;
            }
        }

        private string email;

        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
            }
        }

        private string companyWebSite;

        public string CompanyWebSite
        {
            get
            {
                return this.companyWebSite;
            }
            set
            {
                this.companyWebSite = value;
            }
        }

        /// <summary>
        /// Kept as text, so whatever month form the XML holds passes through unparsed and
        /// unchecked; the income tax year month below is handled the same way.
        /// </summary>
        private string firstMonthFiscalYear;

        public string FirstMonthFiscalYear
        {
            get
            {
                return this.firstMonthFiscalYear;
            }
            set
            {
                this.firstMonthFiscalYear = value;
            }
        }

        private string firstMonthIncomeTaxYear;

        public string FirstMonthIncomeTaxYear
        {
            get
            {
                return this.firstMonthIncomeTaxYear;
            }
            set
            {
                this.firstMonthIncomeTaxYear = value;
            }
        }

        private string companyType;

        public string CompanyType
        {
            get
            {
                return this.companyType;
            }
            set
            {
                this.companyType = value;
            }
        }

        /// <summary>
        /// EIN and SSN are stored exactly as given in strings; an element missing from the XML
        /// leaves the field null, and a null value is left out when serializing.
        /// </summary>
        private string ein;

        public string EIN
        {
            get
            {
                return this.ein;
            }
            set
            {
                this.ein = value;
            }
        }

        private string ssn;

        public string SSN
        {
            get
            {
                return this.ssn;
            }
            set
            {
                this.ssn = value;
            }
        }

    }
}
