/*
 * Edits a list of set-point strings one page at a time. The caller's list is stored in _DataInfos
 * and changed in place. After each change, RefreshData rebuilds AllDatas with 1-based indexes and
 * a range color, then RefreshShowDataList copies the current page into ShowDatas. Click, AddPoint,
 * ReducePoint and DeletePoint change _DataInfos first and then refresh, either directly or through
 * PagingConfig.UpdatePageAction, whose callback sets the page number and redraws the page.
 * AddPoint refuses at 21 or more points and ReducePoint at 2 or fewer. StepPointInfo is the bound
 * row for each point.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class SetPointsViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// This is the caller's list object itself, so every edit here is also seen by whoever
        /// passed it in.
        /// </summary>
        public List<string> _DataInfos;
        private ObservableCollection<StepPointInfo> _AllDatas;
        public ObservableCollection<StepPointInfo> AllDatas
        {
            get
            {
                return _AllDatas;
            }
            set
            {
                SetProperty(ref _AllDatas, value);
            }
        }

        private ObservableCollection<StepPointInfo> _ShowDatas;
        public ObservableCollection<StepPointInfo> ShowDatas
        {
            get
            {
                return _ShowDatas;
            }
            set
            {
                SetProperty(ref _ShowDatas, value);
            }
        }

        private PagingConfig _PagingConfig;
        public PagingConfig PagingConfig
        {
            get
            {
                return _PagingConfig;
            }
            set
            {
                SetProperty(ref _PagingConfig, value);
            }
        }

        private string _RangeText;
        public string RangeText
        {
            get
            {
                return _RangeText;
            }
            set
            {
                SetProperty(ref _RangeText, value);
            }
        }

        public ICommand ClickCommand { get; private set; }
        public ICommand AddPointCommand { get; private set; }
        public ICommand ReducePointCommand { get; private set; }
        public ICommand DeletePointCommand { get; private set; }

        public ICommand SlideFlipUpCommand { get; private set; }
        public ICommand SlideFlipDownCommand { get; private set; }

        /// <summary>
        /// These are inclusive bounds. They decide each point's color and are passed to the
        /// keyboard used for editing.
        /// </summary>
        private double _Lower = 0;
        private double _Upper = 0;

        public SetPointsViewModel(List<string> setPointList, double lower, double upper, string unitText)
        {
            ClickCommand = new RelayCommand<int>(Click);
            AddPointCommand = new RelayCommand<int>(AddPoint);
            ReducePointCommand = new RelayCommand<int>(ReducePoint);
            DeletePointCommand = new RelayCommand(DeletePoint);

            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            // For example, lower 0, upper 100 and unit "kPa" give "(0≤X≤100) kPa".
            RangeText = $"({lower}≤X≤{upper}) {unitText}";

            _Lower = lower;
            _Upper = upper;

            _DataInfos = setPointList;

            // The callback sets PageNumber and redraws ShowDatas. The edit methods call it through
            // UpdatePageAction to jump to a given page.
            PagingConfig = new PagingConfig(1, 10, pageIndex =>
            {
                PagingConfig.PageNumber = pageIndex;

                RefreshShowDataList();
            });

            // RefreshData must run first, because RefreshShowDataList reads AllDatas, which is
            // null until then.
            RefreshData(_DataInfos);
            RefreshShowDataList();
        }

        private void RefreshShowDataList()
        {
            List<StepPointInfo> showTdPairInfos = new List<StepPointInfo>();

            // For example, page 2 with 10 items per page shows indexes 10 through 19. A page past
            // the end gives an empty ShowDatas.
            int startIndex = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            int endIndex = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;

            for (int i = 0; i < AllDatas.Count; i++)
            {
                if (startIndex <= i && i < endIndex)
                {
                    showTdPairInfos.Add(AllDatas[i]);
                }
            }

            ShowDatas = new ObservableCollection<StepPointInfo>(showTdPairInfos);

        }

        private void RefreshData(List<string> setPoints)
        {
            var list = new List<StepPointInfo>();
            for (int i = 0; i < setPoints.Count; i++)
            {
                var item = new StepPointInfo();

                // Index is 1-based. The commands pass it back, and the methods subtract 1 to reach
                // _DataInfos.
                item.Index = i + 1;
                item.Value = setPoints[i];
                // double.Parse uses the current culture and throws if a point is not a number.
                var value = double.Parse(setPoints[i]);
                // Points inside the inclusive bounds use the theme's text color, and points
                // outside are red. For example, with 0 to 100, "120" is red and "100" is not.
                item.ValueColor = (value <= _Upper && value >= _Lower) ? (UserConfig.Instance.Theme == ThemeType.Light ? "#111111" : "#F7F7F7") : "#FF0000";

                list.Add(item);
            }

            AllDatas = new ObservableCollection<StepPointInfo>(list);

            // For example, 21 points at 10 per page gives 3 pages. An empty list gives 0 pages,
            // and PageNumber is then clamped to 0.
            PagingConfig.PageCount = (int)Math.Ceiling((double)AllDatas.Count / PagingConfig.ItemsCountPerPage);

            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
        }

        private void Click(int index)
        {
            var languageResource = LanguageHelper.LanguageResource;
            var itemIndex = index - 1;
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(CombineMultiLanguage(new List<string>() { languageResource["LAN_Modify"], languageResource["LAN_StepPoint"] }), new ValueRangeType(_Lower, _Upper, string.Empty, true, true, double.NaN), _DataInfos[itemIndex], -1, false);
            var dialogResult = digitalKeyboard.ShowDialog();
            if (dialogResult.Value)
            {
                // The keyboard's returned string replaces the point, and both refreshes run so
                // that its color and the page update.
                this._DataInfos[itemIndex] = digitalKeyboard.ReturnValue;
                RefreshData(_DataInfos);
                RefreshShowDataList();
            }
        }

        private void AddPoint(int num)
        {
            if (_DataInfos.Count >= 21)
                return;

            // num is 1-based. The clicked point is copied right after itself, so num 3 inserts a
            // copy as the new fourth point.
            var value = _DataInfos[num - 1];
            _DataInfos.Insert(num, value);

            RefreshData(_DataInfos);

            PagingConfig.PageNumber = -1;
            // The new point sits at position num+1. For example, num 10 puts it at 11, which is
            // page 2.
            var pageIndex = (int)Math.Ceiling((double)(num + 1) / PagingConfig.ItemsCountPerPage);
            PagingConfig.UpdatePageAction(pageIndex);
        }

        private void ReducePoint(int num)
        {
            if (_DataInfos.Count <= 2)
                return;
            _DataInfos.RemoveAt(num - 1);

            RefreshData(_DataInfos);

            PagingConfig.PageNumber = -1;
            // If the removed point was the last one, the page of the point before it is shown;
            // otherwise the page of the point that moved into its place. For example, with 11
            // points, removing num 11 leaves 10, so page 1 is shown.
            var pageIndex = _DataInfos.Count < num ? (int)Math.Ceiling((double)(num - 1) / PagingConfig.ItemsCountPerPage) : (int)Math.Ceiling((double)num / PagingConfig.ItemsCountPerPage);
            PagingConfig.UpdatePageAction(pageIndex);
        }

        /// <summary>
        /// After confirmation, only the first and last points are kept. A single point becomes two
        /// copies of itself.
        /// </summary>
        private void DeletePoint()
        {
            var languageResource = LanguageHelper.LanguageResource;
            QuestionDialog questionDialog = new QuestionDialog(languageResource["LAN_Tip"], languageResource["LAN_CleanupStepPointTip"]);
            bool dialogResult = questionDialog.ShowDialog().Value;
            if (dialogResult)
            {
                if (_DataInfos != null && _DataInfos.Count > 0)
                {
                    var firstPoint = this._DataInfos[0];
                    var lastPoint = this._DataInfos[this._DataInfos.Count - 1];
                    this._DataInfos.Clear();
                    this._DataInfos.Add(firstPoint);
                    this._DataInfos.Add(lastPoint);
                    RefreshData(_DataInfos);
                    PagingConfig.PageNumber = -1;
                    PagingConfig.UpdatePageAction(1);
                }
            }
        }

        /// <summary>
        /// Paging up from page 1 wraps to the last page.
        /// </summary>
        private void SlideFlipUp()
        {
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
                RefreshShowDataList();
                return;
            }
            else if (PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber -= 1;
                RefreshShowDataList();
                return;
            }
        }

        /// <summary>
        /// Paging down from the last page wraps to page 1.
        /// </summary>
        private void SlideFlipDown()
        {
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
                RefreshShowDataList();
                return;
            }
            else if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber += 1;
                RefreshShowDataList();
                return;
            }
        }

        public override void GoBack()
        {
            this.RaiseCloseRequest(true);
        }

        public override void GoHomepage()
        {
            this.RaiseCloseRequest(true);
            base.GoHomepage();
        }
    }

    /// <summary>
    /// A bound row for one set point. ValueColor stays "#666666" until RefreshData sets it from the
    /// bounds and the theme.
    /// </summary>
    public class StepPointInfo : ObservableObject
    {
        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                SetProperty(ref _Index, value);
            }
        }

        private string _Value = string.Empty;
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                SetProperty(ref _Value, value);
            }
        }

        private string _ValueColor = "#666666";
        public string ValueColor
        {
            get
            {
                return _ValueColor;
            }
            set
            {
                SetProperty(ref _ValueColor, value);
            }
        }

    }

}
