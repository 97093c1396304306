using Obdalio.Platform.Elsaro.NGIO.IO8;
using Obdalio.Platform.Elsaro.NGIO.PIO1;

namespace IXVOTRA.Platform
{
    /// <summary>
    /// The rear-panel interface on the IO board: outputs DO1-DO3 (pins 0-2) and DRV1/DRV2 (pins
    /// 3/4), the CPS accessory's presence and the 24 V supply inputs, and the low-power PWM the
    /// DRV outputs hold at.
    /// </summary>
    public static class InterfaceManager
    {
        private const int PIN_DO1 = 0;
        private const int PIN_DO2 = 1;
        private const int PIN_DO3 = 2;
        private const int PIN_DRV1 = 3;
        private const int PIN_DRV2 = 4;

        public static bool GetPinStatus(int pin) => IO8.GetOutput(pin);

        public static bool SetPinStatus(int pin, bool isOn) => IO8.SetOutput(pin, isOn);

        public static bool IsCPSOnline() => IO8.GetInput(IO8.InputCPS);

        public static bool IsD24VNormal() => IO8.GetInput(IO8.InputD24V);

        public static bool IsDO1On => GetPinStatus(PIN_DO1);
        public static bool IsDO2On => GetPinStatus(PIN_DO2);
        public static bool IsDO3On => GetPinStatus(PIN_DO3);
        public static bool IsDRV1On => GetPinStatus(PIN_DRV1);
        public static bool IsDRV2On => GetPinStatus(PIN_DRV2);

        public static bool SetDO1Status(bool isOn) => SetPinStatus(PIN_DO1, isOn);
        public static bool SetDO2Status(bool isOn) => SetPinStatus(PIN_DO2, isOn);
        public static bool SetDO3Status(bool isOn) => SetPinStatus(PIN_DO3, isOn);
        public static bool SetDRV1Status(bool isOn) => SetPinStatus(PIN_DRV1, isOn);
        public static bool SetDRV2Status(bool isOn) => SetPinStatus(PIN_DRV2, isOn);

        /// <summary>Duty ratio (0 to 1) of both DRV outputs' PWM channels.</summary>
        public static float DrvLowpowerPWM
        {
            get => PIO1.GetDuty(0);
            set
            {
                PIO1.SetDuty(0, value);
                PIO1.SetDuty(1, value);
            }
        }
    }
}
