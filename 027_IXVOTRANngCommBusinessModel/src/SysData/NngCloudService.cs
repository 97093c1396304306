using IXVOTRA.ConfigCenter.Config;

namespace IXVOTRA.NngComm.BusinessModel.SysData;
/// <summary>
/// The cloud service settings as the configuration keeps them (CloudServiceConfig).
/// </summary>
public class NngCloudService : CloudServiceConfig
{
}
