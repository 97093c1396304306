// Stand-in for the Elsaro IPC's 8-channel digital IO board driver (outputs DO/DRV, inputs such as CPS presence and 24 V supply).
namespace Obdalio.Platform.Elsaro.NGIO.IO8
{
    /// <summary>
    /// The IO board: 8 outputs and 8 inputs, usable after Open. The stand-in keeps the outputs it
    /// was given; its inputs are wired with SetInput (the 24 V supply input reads on).
    /// </summary>
    public static class IO8
    {
        public const int ChannelCount = 8;
        public const int InputCPS = 0;
        public const int InputD24V = 1;

        private static readonly bool[] s_Outputs = new bool[ChannelCount];
        private static readonly bool[] s_Inputs = new bool[ChannelCount];

        static IO8()
        {
            s_Inputs[InputD24V] = true;
        }

        public static bool IsOpen { get; private set; }

        public static bool Open()
        {
            IsOpen = true;
            return true;
        }

        public static void Close()
        {
            IsOpen = false;
        }

        /// <summary>False when the board is not open or there is no such channel.</summary>
        public static bool SetOutput(int channel, bool on)
        {
            if (!IsOpen || channel < 0 || channel >= ChannelCount) return false;
            s_Outputs[channel] = on;
            return true;
        }

        public static bool GetOutput(int channel)
        {
            return IsOpen && channel >= 0 && channel < ChannelCount && s_Outputs[channel];
        }

        public static bool GetInput(int channel)
        {
            return IsOpen && channel >= 0 && channel < ChannelCount && s_Inputs[channel];
        }

        /// <summary>What is wired to an input (the stand-in's side of the terminal block).</summary>
        public static void SetInput(int channel, bool on)
        {
            s_Inputs[channel] = on;
        }
    }
}
