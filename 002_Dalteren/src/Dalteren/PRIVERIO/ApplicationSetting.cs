/*
 * A plain name and value pair holding one application setting.
 */
namespace Dalteren.PRIVERIO
{
    public class ApplicationSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
