/*
 * Carries string key/value parameters, with SaveConfig defaulting to true; the dictionary's
 * default comparer makes keys case-sensitive.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module
{

    public class NngSetupParameters
    {
        public bool SaveConfig = true;
        public Dictionary<string, string> Parameters = new();
    }
}
