/*
 * Exposes localized interface texts as static read-only string properties. Each getter first turns
 * a fixed integer into a resource name through EncodedStrings.Get, then asks ResourceManager for
 * that name in resourceCulture. Beyond those two class members the properties share no state and
 * keep no cached value, so they can be read in any order. A change to resourceCulture takes effect
 * on the next read of any property. The property names matter only to callers, because the lookup
 * key comes from the integer argument and not from the name.
 */
namespace Dalteren.transactions.UI.WinUI.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        /// Every getter below follows the same two-step path. The integer is resolved by
        /// EncodedStrings.Get first, and only that result is handed to GetString. The text shown
        /// therefore depends entirely on this number and on the resources available for the chosen
        /// culture.
        /// </summary>
        public static string Step2 {
            get {
                // Nothing is stored between calls: two reads of Step2 perform two lookups, and if
                // resourceCulture changes between them, the second read reflects the new culture.
                return ResourceManager.GetString(EncodedStrings.Get(150768), resourceCulture);
            }
        }
        
        public static string Step3 {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150782), resourceCulture);
            }
        }
        
        /// <summary>
        /// StopImport and StopSchedules are separate entries with their own keys, so rewording one
        /// leaves the other untouched.
        /// </summary>
        public static string StopImport {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150796), resourceCulture);
            }
        }
        
        public static string StopSchedules {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150820), resourceCulture);
            }
        }
        
        public static string Subject {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150850), resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150868), resourceCulture);
            }
        }
        
        public static string Submitting {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150884), resourceCulture);
            }
        }
        
        public static string Subscription {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150908), resourceCulture);
            }
        }
        
        public static string SubscriptionError {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150936), resourceCulture);
            }
        }
        
        public static string SubscriptionInformation {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(150974), resourceCulture);
            }
        }
        
        /// <summary>
        /// The argument here lies far below the rising run used by the neighbouring getters. Keep
        /// it exactly as it is, since the string read is whatever EncodedStrings.Get yields for
        /// this precise value.
        /// </summary>
        public static string Success {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(23776), resourceCulture);
            }
        }
        
        public static string Support {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151024), resourceCulture);
            }
        }
        
        /// <summary>
        /// Contact details such as this one are ordinary resource values looked up with the same
        /// culture as every other text. They can differ per culture and can change without editing
        /// this class.
        /// </summary>
        public static string SupportEmail {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151042), resourceCulture);
            }
        }
        
        public static string SupportEmailText {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151070), resourceCulture);
            }
        }
        
        public static string SupportPhone {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151106), resourceCulture);
            }
        }
        
        public static string SupportWebsite {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151134), resourceCulture);
            }
        }
        
        public static string Sync {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151166), resourceCulture);
            }
        }
        
        /// <summary>
        /// The stored text is returned as is and no values are inserted here. Any formatting is
        /// left to the caller, so adding or removing placeholders in the resource text must be
        /// matched wherever this string is used.
        /// </summary>
        public static string SyncMessageFormat {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151178), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Delete and Export variants are independent resource entries and are not derived from
        /// SyncMessageFormat. Changing the base text does not change them.
        /// </summary>
        public static string SyncMessageFormatDelete {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151216), resourceCulture);
            }
        }
        
        public static string SyncMessageFormatExport {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151266), resourceCulture);
            }
        }
        
        public static string TakeScreenshot {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151316), resourceCulture);
            }
        }
        
        public static string TaxCodeMapping {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151348), resourceCulture);
            }
        }
        
        /// <summary>
        /// Renaming this or any other property does not change which resource is read, because the
        /// key comes from the integer rather than the name. A rename only breaks code that refers
        /// to the old property name.
        /// </summary>
        public static string Template_Details {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151380), resourceCulture);
            }
        }
        
        public static string Template_Name {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151416), resourceCulture);
            }
        }
        
        public static string TemplateDeleteConfirmation {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151446), resourceCulture);
            }
        }
        
        public static string TemplateSaved {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151502), resourceCulture);
            }
        }
        
        /// <summary>
        /// Like Success, this getter passes a value outside the surrounding ascending sequence.
        /// Keep it unchanged, because the resolved key depends on the exact number.
        /// </summary>
        public static string Terms {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(30540), resourceCulture);
            }
        }
        
        public static string TermsWebsite {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151532), resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151560), resourceCulture);
            }
        }
        
        public static string To {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151572), resourceCulture);
            }
        }
        
        public static string Tools {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151580), resourceCulture);
            }
        }
        
        public static string TrailEndsOn {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151594), resourceCulture);
            }
        }
        
        public static string Transaction_Report {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151620), resourceCulture);
            }
        }
        
        /// <summary>
        /// TrialLicenseExpired and TrialLicenseExpiredDetail below are two separate lookups. A
        /// caller that shows both reads the resources twice, and each read uses the culture current
        /// at that moment.
        /// </summary>
        public static string TrialLicenseExpired {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151660), resourceCulture);
            }
        }
        
        public static string TrialLicenseExpiredDetail {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151702), resourceCulture);
            }
        }
        
        public static string TrialLimits {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151756), resourceCulture);
            }
        }
        
        public static string TrialLimitsExceeded {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151782), resourceCulture);
            }
        }
        
        public static string Undo {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151824), resourceCulture);
            }
        }
        
        /// <summary>
        /// Update passes a much lower value than Updated and UpdateMessage that follow it. The
        /// three texts are unrelated entries, even though their names are similar.
        /// </summary>
        public static string Update {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(102610), resourceCulture);
            }
        }
        
        public static string Updated {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151836), resourceCulture);
            }
        }
        
        public static string UpdateMessage {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151854), resourceCulture);
            }
        }
        
        public static string UploadAgain {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151884), resourceCulture);
            }
        }
        
        /// <summary>
        /// Underscored names such as this one are used as they stand. Because the key does not come
        /// from the name, the underscore has no effect on which resource is read.
        /// </summary>
        public static string Uploaded_Files {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151910), resourceCulture);
            }
        }
        
        public static string UploadLicense {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151942), resourceCulture);
            }
        }
        
        public static string UploadSettings {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(151972), resourceCulture);
            }
        }
        
        public static string UPSEntities {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152004), resourceCulture);
            }
        }
        
        public static string UPSStore {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152030), resourceCulture);
            }
        }
        
        public static string Username {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152050), resourceCulture);
            }
        }
        
        public static string UsernameHeader {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152070), resourceCulture);
            }
        }
        
        public static string UsernameMessage {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152102), resourceCulture);
            }
        }
        
        /// <summary>
        /// Status texts like Validating are read at the moment they are shown. A window that stays
        /// open keeps whatever string it read earlier, even if the culture changes afterwards.
        /// </summary>
        public static string Validating {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152136), resourceCulture);
            }
        }
        
        public static string Value {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152160), resourceCulture);
            }
        }
        
        /// <summary>
        /// Verify_All_References follows the same pattern: its integer is resolved to a resource
        /// name and read in resourceCulture, with no caching.
        /// </summary>
        public static string Verify_All_References {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152174), resourceCulture);
            }
        }
        
        public static string View {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152220), resourceCulture);
            }
        }
        
        public static string ViewLine {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152232), resourceCulture);
            }
        }
        
        public static string Warning {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152252), resourceCulture);
            }
        }
        
        public static string WarningLog {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152270), resourceCulture);
            }
        }
        
        public static string WorksWith {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(152294), resourceCulture);
            }
        }
        
        /// <summary>
        /// Yes also breaks the ascending order of arguments seen in this class. Its lookup still
        /// goes through the same EncodedStrings.Get and GetString path as every other property.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString(EncodedStrings.Get(78394), resourceCulture);
            }
        }
    }
}
