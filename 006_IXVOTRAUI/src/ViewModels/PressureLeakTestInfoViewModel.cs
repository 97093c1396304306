/*
 * Backs the window that shows one stored pressure leak test as four chart pages that the user
 * flips through with wrap-around. Browse opens a browse window for the same test and ID. StartTest
 * closes this window with true, which PressureLeakViewModel.ShowTestInfoWindow takes as a request
 * to start a new test with this test's RunInfo and SaveInfo.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using System.Windows.Input;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakTestInfoViewModel : WindowViewModelBase
    {
        private PagingConfig _PagingConfig;

        public ICommand StartTestCommand { get; private set; }

        public ICommand BrowseCommand { get; private set; }

        public ICommand SlideFlipUpCommand { get; private set; }

        public ICommand SlideFlipDownCommand { get; private set; }
        public PressureLeakTestInfo TestInfo { get; set; }

        public string Id { get; set; }

        public PagingConfig PagingConfig
        {
            get { return _PagingConfig; }
            set { SetProperty(ref _PagingConfig, value); }
        }

        public PressureLeakTestInfoViewModel(PressureLeakTestInfo testInfo, string id)
        {
            TestInfo = testInfo;
            Id = id;

            StartTestCommand = new RelayCommand(StartTest);
            BrowseCommand = new RelayCommand(Browse);

            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            // The callback only stores the page number; PageCount is fixed at 4 right after.
            PagingConfig = new PagingConfig(1, 1, (int pageNumber) => { PagingConfig.PageNumber = pageNumber; });
            // 4个图表
            PagingConfig.PageCount = 4;
        }


        private void StartTest()
        {
            RaiseCloseRequest(true);
        }

        private void Browse()
        {
            PressureLeakBrowseViewModel viewModel = new PressureLeakBrowseViewModel(TestInfo, Id);
            PressureLeakBrowseWindow pressureLeakBrowse = new PressureLeakBrowseWindow(viewModel);
            bool? result = pressureLeakBrowse.ShowDialog();
            // The browse window's result changes nothing here.
            if (result.HasValue && result.Value)
            {

            }
        }

        #region 翻页

        /// <summary>
        /// Flipping up from page 1 wraps to the last page: with 4 pages, 1 goes to 4 and 3 goes to
        /// 2.
        /// </summary>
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

        /// <summary>
        /// Flipping down from the last page wraps to 1: with 4 pages, 4 goes to 1.
        /// </summary>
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
        #endregion
    }
}
