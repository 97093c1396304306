/*
 * Drives a local pin through InterfaceManager and reads the live level for GetStatus. SetStatus
 * skips the write when the pin already matches, unless the base class has set IsSetStatusForced.
 */
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.Platform;

namespace IXVOTRA.BLL.ExtInterface
{
    class LocalDOInterface : DOInterface
    {
        public LocalDOInterface(int pin, string name, BaseRunningMode mode)
            :base(pin, name, mode)
        {

        }

        public override bool GetStatus()
        {
            return InterfaceManager.GetPinStatus(Pin);
        }

        public override bool SetStatus(bool isOn)
        {
            if (IsSetStatusForced || InterfaceManager.GetPinStatus(Pin) != isOn)
                return InterfaceManager.SetPinStatus(Pin, isOn);
            else
                return true;
        }
    }
}
