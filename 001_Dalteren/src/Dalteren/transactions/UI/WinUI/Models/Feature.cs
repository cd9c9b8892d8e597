/*
 * Plain data for one feature entry: its name, description, image, icon, target page type and two
 * URL strings, all initially unset.
 */
namespace Dalteren.transactions.UI.WinUI.Models
{
    public class Feature
    {
        public string FeatureName { get; set; }

        public string FeatureDescription { get; set; }

        public string FeatureImagePath { get; set; }

        public string FeatureIcon { get; set; }

        public PageType FeaturePage { get; set; }

        public string FeatureGuidURL { get; set; }

        public string NavigateURL { get; set; }

        public Feature()
        {

        }
    }
}
