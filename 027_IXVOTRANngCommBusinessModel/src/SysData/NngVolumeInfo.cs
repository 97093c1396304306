/*
 * Holds an integer volume level and four tone flags: touch, prompt, overrange and pressure switch.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngVolumeInfo
{
    public int Volume { get; set; }
    public bool TouchToneEnable { get; set; }
    public bool PromptToneEnable { get; set; }
    public bool OverrangeToneEnable { get; set; }
    public bool PressureSwitchToneEnable { get; set; }
}
