namespace PPC.Protocol
{
    /// <summary>
    /// Device-specific errors use the -300 range. Memory-loss codes -312 to -315 come under
    /// System_error -310.
    /// </summary>
    public enum DeviceSpecificError
    {
        Device_specific_error = -300,
        System_error = -310,
        Memory_error = -311,
        PUD_memory_lost = -312,
        Calibration_memory_lost = -313,
        Save_recall_memory_lost = -314,
        Configuration_memory_lost = -315,
        Storage_fault = -320,
        Out_of_memory = -321,
        Selftest_failed = -330,
        Calibration_failed = -340,
        Queue_overflow = -350,
        Communication_error = -360,
        Parity_error_in_program_message = -361,
        Framing_error_in_program_message = -362,
        Input_buffer_overrun = -363,
        Time_out_error = -365,
    }
}
