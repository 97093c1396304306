/*
 * Holds the current language, defaulting to "en", with update-UI and custom flags that both
 * default to false.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData
{
    public class NngLanguage
    {

        public string CurrentLanguage { get; set; } = "en";
        public bool IsUpdateUI { get; set; } = false;
        public bool IsCustom { get; set; } = false;
    }

}
