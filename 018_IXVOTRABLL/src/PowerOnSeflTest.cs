/*
 * Runs the controller's power-on diagnosis while the system status reads PowerOnSelfTest, exposes
 * its progress through a static property read by Program.GetSystemInfo, then sets the status to
 * Normal.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.BLL
{
    internal class PowerOnSeflTest
    {
        private static int _Progress;
        public static int Progress
        {
            get { return _Progress; }
            private set { _Progress = value; }
        }

        public static void Start(BaseController controller)
        {
            Progress = 0;
            XEnvironment.SystemStatus = SystemStatus.PowerOnSelfTest;

            int timeout = 60000;
            if (controller.Board.IsLiquidControl) timeout = 1000 * 120;

            controller.StartPowerOnDiagnosis(
                (progress) =>
                {
                    // Stores each value the diagnosis reports so other threads can read it through
                    // Progress.
                    Progress = progress;
                    return Progress;
                }, Progress, 100, 1000 * 120);

            // Reached only after StartPowerOnDiagnosis returns; an exception leaves the status at
            // PowerOnSelfTest.
            XEnvironment.SystemStatus = SystemStatus.Normal;
        }
    }
}
