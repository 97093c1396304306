/*
 * Declares an empty class, so an instance carries no data.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData
{

    public class NngSoundInfo
    {


    }
}
