/*
 * Shows one stored pressure-switch test in a four-page slide view with wrap-around paging.
 * StartTest only closes the window with a true result. Starting the new test from this one is left
 * to the code that opened the window.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.Views;
using System.Windows;
using System.Windows.Input;

using IXVOTRA.DataCenter.Data.DB;
using System.Windows.Controls;
using IXVOTRA.Common;
using Configuration;


namespace IXVOTRA.UI.ViewModels
{
    public class PressureSwitchTestInfoViewModel : MasterStyle.WindowViewModelBase
    {
        private PagingConfig _PagingConfig;

        public ICommand StartTestCommand { get; private set; }
        public ICommand SlideFlipUpCommand { get; private set; }
        public ICommand SlideFlipDownCommand { get; private set; }
        public PressureSwitchTestInfo TestInfo { get; set; }
        public PagingConfig PagingConfig
        {
            get => _PagingConfig;
            set => SetProperty(ref _PagingConfig, value);
        }

        public PressureSwitchTestInfoViewModel(PressureSwitchTestInfo testInfo)
        {
            TestInfo = testInfo;
            StartTestCommand = new RelayCommand(StartTest);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            // The callback moves straight to a page picked in the view. Nothing needs reloading
            // because the test is already held in TestInfo.
            PagingConfig = new PagingConfig(1, 1, (int pageNumber) =>
            {
                PagingConfig.PageNumber = pageNumber;
            });
            // The page count is fixed at 4 and is not derived from the test's data.
            PagingConfig.PageCount = 4;
        }

        private void StartTest()
        {
            RaiseCloseRequest(true);
        }

        private void SlideFlipUp()
        {
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            else if (PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber -= 1;
            }
        }

        private void SlideFlipDown()
        {
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
            }
            else if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber += 1;
            }
        }
    }
}
