/*
 * Keeps one inventory site as string properties: its parent site, contact details, a split address
 * and a block address. It reports its kind to shared PRIVERIOEntity code as InventorySite, and
 * unlike the adjustment entity it has no custom fields or Clone.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class InventorySiteEntity : PRIVERIOEntity
    {
        public string ParentSite { get; set; }
        public string Description { get; set; }
        public string Contact { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// The site address is kept in two forms side by side: numbered lines with separate city,
        /// state, postal code and country, and a five-line block. Nothing here keeps the two in
        /// step.
        /// </summary>
        public string SiteAddressLine1 { get; set; }
        public string SiteAddressLine2 { get; set; }
        public string SiteAddressLine3 { get; set; }
        public string SiteAddressLine4 { get; set; }
        public string SiteAddressLine5 { get; set; }
        public string SiteAddressLineCity { get; set; }
        public string SiteAddressLineState { get; set; }
        public string SiteAddressLinePostalCode { get; set; }
        public string SiteAddressLineCountry { get; set; }
        public string SiteAddressBlockLine1 { get; set; }
        public string SiteAddressBlockLine2 { get; set; }
        public string SiteAddressBlockLine3 { get; set; }
        public string SiteAddressBlockLine4 { get; set; }
        public string SiteAddressBlockLine5 { get; set; }
        /// <summary>
        /// IsActive is text rather than a bool, and this class does no conversion of it.
        /// </summary>
        public string IsActive { get; set; }
        /// <summary>
        /// The reported entity type tells shared PRIVERIOEntity code which kind of record this is.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.InventorySite;
        }
    }
}
