/*
 * Reads an optional always-on-top option, signals named events before and after the forwarding
 * form runs, and shows that form.
 */
namespace IXVOTRA.Tools.Transmission
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool topMostFlag = false;
            if (args != null && args.Length > 0)
            {
                var arg = args[0];

                if (!string.IsNullOrEmpty(arg))
                {
                    // The first argument is a list of key=value pairs separated by semicolons. For
                    // "x=1;TopMost=true" only the second pair counts, since keys and values are
                    // trimmed and compared without case and only TOPMOST=TRUE sets the flag.
                    var items = arg.Split(';');
                    foreach (var item in items)
                    {
                        var keyAndvalue = item.Split('=');
                        if (keyAndvalue != null && keyAndvalue.Length >= 2)
                        {
                            if (keyAndvalue[0].Trim().ToUpper() == "TOPMOST")
                            {
                                if (keyAndvalue[1].Trim().ToUpper() == "TRUE")
                                {
                                    topMostFlag = true;
                                }
                            }
                        }
                    }
                }
            }

            //Set reentrant start event signature.
            EventWaitHandle waitHandle_Start = new EventWaitHandle(false, EventResetMode.AutoReset, "IXVOTRA_ForwardTool_Start");
            // Other processes can open this named event by the same name to learn that the tool is
            // starting.
            waitHandle_Start.Set();

            Thread.Sleep(300);

            ApplicationConfiguration.Initialize();


            Application.Run(new ForwardToolForm() { TopMost = topMostFlag });

            //Set reentrant close event signature.
            EventWaitHandle waitHandle_Stop = new EventWaitHandle(false, EventResetMode.AutoReset, "IXVOTRA_ForwardTool_Stop");
            // Set only after Application.Run returns, once the form has closed and the message
            // loop has ended.
            waitHandle_Stop.Set();
        }

    }
}
