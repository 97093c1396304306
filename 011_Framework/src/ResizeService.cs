/*
 * Publishes the window state and a root grid size into application resources, choosing the size
 * from the primary screen's height-to-width ratio.
 */
using System.Windows;

namespace Framework
{
    public class ResizeService
    {
        public static Application _application;

        /// <summary>
        /// Must run before SetWindowState, which reads the stored application. It also sets IsTouch
        /// to false and starts maximized.
        /// </summary>
        public static void Instance(Application application)
        {
            _application = application;
            _application.Resources["IsTouch"] = false;
            SetWindowState(WindowState.Maximized);
        }

        public static void SetWindowState(WindowState windowState) {

            _application.Resources["windowState"] = windowState;

            //屏幕宽
            var width = SystemParameters.PrimaryScreenWidth;
            //屏幕高
            var height = SystemParameters.PrimaryScreenHeight;

            // Examples: 1280×1024 gives 0.8 and a 1280×1024 grid, and 1920×1200 gives 0.625 and
            // 1280×800. 1920×1080 gives 0.5625, which falls through to the last branch.
            double rate = height / width;

            if (rate >= 0.79)//4/3 1.33 1280/1024=1.25
            {
                _application.Resources["RootGirdHeight"] = 1024d;
                _application.Resources["RootGirdWidth"] = 1280.000;
            }
            else if (rate >= 0.7)//1280/960=1.3333 0.75
            {
                _application.Resources["RootGirdHeight"] = 960d;
                _application.Resources["RootGirdWidth"] = 1280.000;
            }
            else if (rate >= 0.62)//16/10 1.6  1280/800=1.6  0.625
            {
                _application.Resources["RootGirdHeight"] = 800d;
                _application.Resources["RootGirdWidth"] = 1280.000;
            }
            else if (rate >= 0.57)//15/9 1.6666 0.6  1333.33/800
            {
                _application.Resources["RootGirdHeight"] = 800d;
                _application.Resources["RootGirdWidth"] = 1333.33333333;
            }
            else if (rate < 0.58)//1280/720 1.777 0.5625  1333.33/750=1.77777
            {
                _application.Resources["RootGirdHeight"] = 800d;
                _application.Resources["RootGirdWidth"] = 1433.2222222;
            }


        }


    }
}
