/*
 * Holds what the front-door opening screen displays: a test pressure, a supply pressure, and a
 * list of modules, each with its own list of ranges. The constructor fills all of these with fixed
 * values: three modules carrying one, two and three ranges. Only the range titles come from the
 * language resource. The single command, VentCommand, asks the window to close with false and
 * makes no controller call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace Framework
{
    /// <summary>
    /// The nested ModuleInfo and RangeInfo types raise a change notification for each property, so
    /// editing one entry updates the view without replacing the list.
    /// </summary>
    public class OpenFrontDoorViewModel : WindowViewModelMainBase
    {
        #region 属性

        /// <summary>
        ///  测试压力
        /// </summary>
        private string _TestPressure = string.Empty;
        public string TestPressure
        {
            get { return _TestPressure; }
            set { SetProperty(ref _TestPressure, value); }
        }

        /// <summary>
        ///  供压压力
        /// </summary>
        private string _SupplyPressure = string.Empty;
        public string SupplyPressure
        {
            get { return _SupplyPressure; }
            set { SetProperty(ref _SupplyPressure, value); }
        }

        /// <summary>
        /// 挂接的模块信息
        /// </summary>
        private ObservableCollection<ModuleInfo> _ModuleInfoList = new ObservableCollection<ModuleInfo>();
        /// <summary>
        /// The setter replaces the whole collection and raises a notification. The constructor
        /// instead adds to the instance created by the field initializer.
        /// </summary>
        public ObservableCollection<ModuleInfo> ModuleInfoList
        {
            get { return _ModuleInfoList; }
            set { SetProperty(ref _ModuleInfoList, value); }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 泄压
        /// </summary>
        public ICommand VentCommand { get; private set; }

        #endregion

        public OpenFrontDoorViewModel()
        {
            VentCommand = new RelayCommand(Vent);

            // The resource is looked up once and reused for all six range titles.
            var myLanguages = LanguageHelper.LanguageResource;

            TestPressure = "126.66 kPa";
            SupplyPressure = "120.00 kPa";

            // Each module gets its tag, SN, version, ranges and pressure value before it is added
            // to ModuleInfoList.
            ModuleInfo moduleInfo = new ModuleInfo();
            moduleInfo.Tag = "Int";
            moduleInfo.SN = "888A20220801";
            moduleInfo.Version = "1.1.0.11";

            RangeInfo rangeInfo = new RangeInfo();
            rangeInfo.Title = myLanguages["LAN_InstrumentRange"];
            rangeInfo.Error = "0.01%FS";
            rangeInfo.Range = "(0~60) kPa";

            moduleInfo.RangeInfoList.Add(rangeInfo);
            moduleInfo.PressureValue = "60 kPa";

            this.ModuleInfoList.Add(moduleInfo);

            ModuleInfo moduleInfo1 = new ModuleInfo();
            moduleInfo1.Tag = "Int";
            moduleInfo1.SN = "888A20220802";
            moduleInfo1.Version = "1.1.0.22";

            RangeInfo rangeInfo1 = new RangeInfo();
            // Later titles append a digit to the resource text; for example, a resource text
            // "Range" gives "Range1" and "Range2". The first module's single range keeps the plain
            // text.
            rangeInfo1.Title = myLanguages["LAN_InstrumentRange"] + 1.ToString();
            rangeInfo1.Error = "0.01%FS";
            rangeInfo1.Range = "(0~60) kPa";

            moduleInfo1.RangeInfoList.Add(rangeInfo1);

            RangeInfo rangeInfo2 = new RangeInfo();
            rangeInfo2.Title = myLanguages["LAN_InstrumentRange"] + 2.ToString();
            rangeInfo2.Error = "0.01%FS";
            rangeInfo2.Range = "(0~100) kPa";

            moduleInfo1.RangeInfoList.Add(rangeInfo2);
            moduleInfo1.PressureValue = "100 kPa";

            this.ModuleInfoList.Add(moduleInfo1);

            ModuleInfo moduleInfo2 = new ModuleInfo();
            // The third module has a different tag and three ranges with upper limits of 60, 100
            // and 120 kPa, ending at its PressureValue of 120 kPa. The second module likewise ends
            // at 100 kPa.
            moduleInfo2.Tag = "ATM";
            moduleInfo2.SN = "888A20220803";
            moduleInfo2.Version = "1.1.0.33";

            RangeInfo rangeInfo3 = new RangeInfo();
            rangeInfo3.Title = myLanguages["LAN_InstrumentRange"] + 1.ToString();
            rangeInfo3.Error = "0.01%FS";
            rangeInfo3.Range = "(0~60) kPa";

            moduleInfo2.RangeInfoList.Add(rangeInfo3);

            RangeInfo rangeInfo4 = new RangeInfo();
            rangeInfo4.Title = myLanguages["LAN_InstrumentRange"] + 2.ToString();
            rangeInfo4.Error = "0.01%FS";
            rangeInfo4.Range = "(0~100) kPa";

            moduleInfo2.RangeInfoList.Add(rangeInfo4);

            RangeInfo rangeInfo5 = new RangeInfo();
            rangeInfo5.Title = myLanguages["LAN_InstrumentRange"] + 3.ToString();
            rangeInfo5.Error = "0.01%FS";
            rangeInfo5.Range = "(0~120) kPa";

            moduleInfo2.RangeInfoList.Add(rangeInfo5);

            moduleInfo2.PressureValue = "120 kPa";

            this.ModuleInfoList.Add(moduleInfo2);

        }

        /// <summary>
        /// 泄压
        /// </summary>
        private void Vent()
        {
            // Raises the close request with false and nothing else. No controller call is made
            // here.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 模块信息
        /// </summary>
        public class ModuleInfo : ObservableObject
        {
            /// <summary>
            /// 标识
            /// </summary>
            private string _Tag = string.Empty;
            public string Tag
            {
                get { return _Tag; }
                set { SetProperty(ref _Tag, value); }
            }

            /// <summary>
            /// SN
            /// </summary>
            private string _SN = string.Empty;
            public string SN
            {
                get { return _SN; }
                set { SetProperty(ref _SN, value); }
            }

            /// <summary>
            /// 版本
            /// </summary>
            private string _Version = string.Empty;
            public string Version
            {
                get { return _Version; }
                set { SetProperty(ref _Version, value); }
            }

            /// <summary>
            /// 范围信息列表
            /// </summary>
            private ObservableCollection<RangeInfo> _RangeInfoList = new ObservableCollection<RangeInfo>();
            /// <summary>
            /// RangeInfoList starts as an empty collection, so the constructor can call Add on it
            /// directly. Replacing it through the setter raises a change notification for the new
            /// collection.
            /// </summary>
            public ObservableCollection<RangeInfo> RangeInfoList
            {
                get { return _RangeInfoList; }
                set { SetProperty(ref _RangeInfoList, value); }
            }

            /// <summary>
            /// 压力值
            /// </summary>
            private string _PressureValue = string.Empty;
            public string PressureValue
            {
                get { return _PressureValue; }
                set { SetProperty(ref _PressureValue, value); }
            }
        }

        /// <summary>
        /// 范围信息类
        /// </summary>
        public class RangeInfo : ObservableObject
        {
            /// <summary>
            /// 标签
            /// </summary>
            private string _Title = string.Empty;
            /// <summary>
            /// All three RangeInfo values are display strings, such as an Error of "0.01%FS" and a
            /// Range of "(0~60) kPa". Nothing in this class parses or compares them.
            /// </summary>
            public string Title
            {
                get { return _Title; }
                set { SetProperty(ref _Title, value); }
            }

            /// <summary>
            /// 误差
            /// </summary>
            private string _Error = string.Empty;
            public string Error
            {
                get { return _Error; }
                set { SetProperty(ref _Error, value); }
            }

            /// <summary>
            /// 范围
            /// </summary>
            private string _Range = string.Empty;
            public string Range
            {
                get { return _Range; }
                set { SetProperty(ref _Range, value); }
            }
        }
    }
}
