/*
 * Holds observable view-model data for the UI. ExtendInfo describes one extension entry: its type,
 * display names, live value text, color, check and tip flags, switch texts, enable flag,
 * pressure-source state and a collection of ElectricalItem rows. GasCircuitInfo holds the pressure
 * texts of a gas-circuit board, and each of its valves has an open flag and a text. Each property
 * that goes through SetProperty raises PropertyChanged only when the new value differs. Nothing
 * here derives one property from another, so callers set texts, flags and states separately.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace IXVOTRA.UI
{

    /// <summary>
    /// 扩展信息
    /// </summary>
    public partial class ExtendInfo : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {

        /// <summary>
        /// 扩展信息类型 
        /// </summary>
        private IXVOTRA.Common.Enum.ExtendInfoType _Type;
        /// <summary>
        /// Re-assigning the same enum value raises no notification.
        /// </summary>
        public IXVOTRA.Common.Enum.ExtendInfoType Type
        {
            get { return _Type; }
            set { SetProperty(ref _Type, value); }
        }

        /// <summary>
        /// A plain auto-property that starts empty and raises no notification, so a view bound to
        /// it does not see later changes.
        /// </summary>
        public string ElectricalUsbDeviceID { get; set; } = string.Empty;

        /// <summary>
        /// Holds ExtendInfoShowType.Common until assigned.
        /// </summary>
        private ExtendInfoShowType _ShowType = ExtendInfoShowType.Common;
        /// <summary>
        /// 扩展信息显示类型
        /// </summary>
        public ExtendInfoShowType ShowType
        {
            get { return _ShowType; }
            set { SetProperty(ref _ShowType, value); }
        }

        /// <summary>
        /// Tag, Name, FullName, Unit and Value start null, while the switch texts start as empty
        /// strings, so code reading these five before assignment must handle null.
        /// </summary>
        private string _Tag;
        /// <summary>
        /// 类型标识
        /// </summary>
        public string Tag
        {
            get { return _Tag; }
            set { SetProperty(ref _Tag, value); }
        }

        /// <summary>
        /// Only stores the number; nothing here sorts by it or checks it for duplicates.
        /// </summary>
        private int _SortIndex;
        /// <summary>
        /// 界面排序序号
        /// </summary>
        public int SortIndex
        {
            get { return _SortIndex; }
            set { SetProperty(ref _SortIndex, value); }
        }

        /// <summary>
        /// 扩展输入短名称
        /// </summary>
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }

        /// <summary>
        /// 扩展输入全称
        /// </summary>
        private string _FullName;
        /// <summary>
        /// Separate from Name, and setting one never fills in the other.
        /// </summary>
        public string FullName
        {
            get { return _FullName; }
            set { SetProperty(ref _FullName, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        private string _Unit;
        /// <summary>
        /// Kept apart from Value, so a unit change does not reformat the value text.
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { SetProperty(ref _Unit, value); }
        }

        /// <summary>
        /// A public field: code that writes it directly skips SetProperty and raises no
        /// PropertyChanged, while writes through IsDefultChecked do raise it.
        /// </summary>
        public bool _IsDefultChecked = false;
        /// <summary>
        /// 是否默认选中
        /// </summary>
        public bool IsDefultChecked
        {
            get { return _IsDefultChecked; }
            set { SetProperty(ref _IsDefultChecked, value); }
        }


        /// <summary>
        /// 扩展输入实时值
        /// </summary>
        private string _Value;

        /// <summary>
        /// Held as text rather than a number, so any formatting happens before assignment, and
        /// setting it does not change ValueColor.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { SetProperty(ref _Value, value); }
        }

        /// <summary>
        /// 数值颜色
        /// </summary>
        private string _ValueColor = "#333333";

        /// <summary>
        /// A color given as a string. It stays at its initial value until assigned, and nothing
        /// here changes it when Value changes.
        /// </summary>
        public string ValueColor
        {
            get { return _ValueColor; }
            set { SetProperty(ref _ValueColor, value); }
        }

        /// <summary>
        /// 是否显示边框
        /// </summary>
        private bool _IsShowBorder = true;

        /// <summary>
        /// Starts true, while IsChecked, IsShowTip and IsOpen start false.
        /// </summary>
        public bool IsShowBorder
        {
            get { return _IsShowBorder; }
            set { SetProperty(ref _IsShowBorder, value); }
        }

        /// <summary>
        /// 是否勾选
        /// </summary>
        private bool _IsChecked = false;

        /// <summary>
        /// Independent of IsDefultChecked: setting either one leaves the other unchanged.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref _IsChecked, value); }
        }

        /// <summary>
        /// 是否显示提示信息
        /// </summary>
        private bool _IsShowTip = false;

        public bool IsShowTip
        {
            get { return _IsShowTip; }
            set { SetProperty(ref _IsShowTip, value); }
        }

        private bool _IsOpen = false;

        /// <summary>
        /// Not linked to SwitchOpenValue or SwitchCloseValue here, so choosing which text to show
        /// is left to whatever reads these properties.
        /// </summary>
        public bool IsOpen
        {
            get { return _IsOpen; }
            set { SetProperty(ref _IsOpen, value); }
        }

        /// <summary>
        /// 开关量打开显示文本
        /// </summary>
        private string _SwitchOpenValue = string.Empty;

        public string SwitchOpenValue
        {
            get { return _SwitchOpenValue; }
            set { SetProperty(ref _SwitchOpenValue, value); }
        }

        /// <summary>
        /// 开关量闭合显示文本
        /// </summary>
        private string _SwitchCloseValue = string.Empty;

        public string SwitchCloseValue
        {
            get { return _SwitchCloseValue; }
            set { SetProperty(ref _SwitchCloseValue, value); }
        }

        /// <summary>
        /// Starts true, so a new instance counts as enabled until a caller sets it false.
        /// </summary>
        private bool _IsEnable = true;
        /// <summary>
        /// 接口板是否启用
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetProperty(ref _IsEnable, value); }
        }
        /// <summary>
        /// Starts at PressureSourceState.Enough and changes only when assigned.
        /// </summary>
        private IXVOTRA.Common.Enum.PressureSourceState _SourceState = IXVOTRA.Common.Enum.PressureSourceState.Enough;
        /// <summary>
        /// 压力源转换状态
        /// </summary>
        public IXVOTRA.Common.Enum.PressureSourceState SourceState
        {
            get { return _SourceState; }
            set { SetProperty(ref _SourceState, value); }
        }

        /// <summary>
        /// 是否显示压力源报警
        /// </summary>
        private bool _IsShowSupplyAlarm = true;

        /// <summary>
        /// Starts true and is independent of SourceState, so a change of source state does not
        /// toggle it.
        /// </summary>
        public bool IsShowSupplyAlarm
        {
            get { return _IsShowSupplyAlarm; }
            set { SetProperty(ref _IsShowSupplyAlarm, value); }
        }

        /// <summary>
        /// 电学项数据
        /// </summary>
        private ObservableCollection<ElectricalItem> _ElectricalItemList = new ObservableCollection<ElectricalItem>();
        /// <summary>
        /// 电学项数据
        /// </summary>
        public ObservableCollection<ElectricalItem> ElectricalItemList
        {
            // Starts as an empty collection. Assigning a new collection raises PropertyChanged,
            // and adding or removing items raises CollectionChanged from the collection itself.
            get { return _ElectricalItemList; }
            set { SetProperty(ref _ElectricalItemList, value); }
        }

        /// <summary>
        /// Starts at ElectricalCategory.Unknown, the same default that ElectricalItem.Category uses.
        /// </summary>
        private IXVOTRA.Common.Enum.ElectricalCategory _CurrentCategory = IXVOTRA.Common.Enum.ElectricalCategory.Unknown;
        /// <summary>
        /// 当前正在查看单项详情
        /// </summary>
        public IXVOTRA.Common.Enum.ElectricalCategory CurrentCategory
        {
            // Not checked against ElectricalItemList, so a category can be set even when no item
            // has it.
            get { return _CurrentCategory; }
            set { SetProperty(ref _CurrentCategory, value); }
        }

    }

    public partial class ElectricalItem : ObservableObject
    {
        /// <summary>
        /// Category, Title and RangeText each notify on change, so editing an item already in
        /// ElectricalItemList updates views bound to that item without touching the collection.
        /// </summary>
        private IXVOTRA.Common.Enum.ElectricalCategory _Category = IXVOTRA.Common.Enum.ElectricalCategory.Unknown;
        /// <summary>
        /// 电学项类型
        /// </summary>
        public IXVOTRA.Common.Enum.ElectricalCategory Category
        {
            get { return _Category; }
            set { SetProperty(ref _Category, value); }
        }

        private string _Title = string.Empty;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        /// <summary>
        /// Free text; nothing here parses it or checks it as a range.
        /// </summary>
        private string _RangeText = string.Empty;
        /// <summary>
        /// 数值文本
        /// </summary>
        public string RangeText
        {
            get { return _RangeText; }
            set { SetProperty(ref _RangeText, value); }
        }
    }


    /// <summary>
    /// 气路板子界面数据
    /// </summary>
    public partial class GasCircuitInfo : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// Starts false and has no effect on any other property of this class.
        /// </summary>
        private bool _IsPumpAssemblySupport;
        /// <summary>
        /// 是否支持气源组件
        /// </summary>
        public bool IsPumpAssemblySupport
        {
            get { return _IsPumpAssemblySupport; }
            set { SetProperty(ref _IsPumpAssemblySupport, value); }
        }

        /// <summary>
        /// PML数值
        /// </summary>
        private string _PMLText = string.Empty;
        /// <summary>
        /// Pressures are held as preformatted text. PML, PMH and Baro each have a separate unit
        /// text, while S1, S2, VIn and VOut have none here.
        /// </summary>
        public string PMLText
        {
            get { return _PMLText; }
            set { SetProperty(ref _PMLText, value); }
        }

        /// <summary>
        /// PML单位
        /// </summary>
        private string _PMLUnitText = string.Empty;
        public string PMLUnitText
        {
            get { return _PMLUnitText; }
            set { SetProperty(ref _PMLUnitText, value); }
        }

        /// <summary>
        /// PMH数值
        /// </summary>
        private string _PMHText = string.Empty;
        public string PMHText
        {
            get { return _PMHText; }
            set { SetProperty(ref _PMHText, value); }
        }

        /// <summary>
        /// PMH单位
        /// </summary>
        private string _PMHUnitText = string.Empty;
        public string PMHUnitText
        {
            get { return _PMHUnitText; }
            set { SetProperty(ref _PMHUnitText, value); }
        }

        /// <summary>
        /// 环境压力
        /// </summary>
        private string _BaroText = string.Empty;
        /// <summary>
        /// BaroText and BaroUnit are set separately, so a unit change leaves the number text as it
        /// was.
        /// </summary>
        public string BaroText
        {
            get { return _BaroText; }
            set { SetProperty(ref _BaroText, value); }
        }

        /// <summary>
        /// 环境压力单位
        /// </summary>
        private string _BaroUnit = string.Empty;
        public string BaroUnit
        {
            get { return _BaroUnit; }
            set { SetProperty(ref _BaroUnit, value); }
        }

        /// <summary>
        /// 单向阀上端压力
        /// </summary>
        private string _S1Text = string.Empty;
        public string S1Text
        {
            get { return _S1Text; }
            set { SetProperty(ref _S1Text, value); }
        }

        /// <summary>
        /// 单向阀下端压力
        /// </summary>
        private string _S2Text = string.Empty;
        public string S2Text
        {
            get { return _S2Text; }
            set { SetProperty(ref _S2Text, value); }
        }

        /// <summary>
        /// IV上端压力
        /// </summary>
        private string _VInText = string.Empty;
        public string VInText
        {
            get { return _VInText; }
            set { SetProperty(ref _VInText, value); }
        }

        /// <summary>
        /// IV下端压力
        /// </summary>
        private string _VOutText = string.Empty;
        public string VOutText
        {
            get { return _VOutText; }
            set { SetProperty(ref _VOutText, value); }
        }

        /// <summary>
        /// 气泵电机开关
        /// </summary>
        private string _PumpText = string.Empty;
        /// <summary>
        /// Text only: unlike the valves, the pump has no bool state here.
        /// </summary>
        public string PumpText
        {
            get { return _PumpText; }
            set { SetProperty(ref _PumpText, value); }
        }

        /// <summary>
        /// Each valve pairs a bool state with a separate text. The setters are independent, so a
        /// caller changing a valve sets both, or the flag and the text disagree.
        /// </summary>
        private bool _VVent;
        /// <summary>
        /// VVent阀状态，true：开，false：关
        /// </summary>
        public bool VVent
        {
            get { return _VVent; }
            set { SetProperty(ref _VVent, value); }
        }

        /// <summary>
        /// 通气阀数值
        /// </summary>
        private string _VVentText = string.Empty;
        public string VVentText
        {
            get { return _VVentText; }
            set { SetProperty(ref _VVentText, value); }
        }

        /// <summary>
        /// V1 to V6 follow the same flag-plus-text pattern as VVent, with every flag starting false
        /// and every text empty.
        /// </summary>
        private bool _V1;
        /// <summary>
        /// V1阀状态，true：开，false：关
        /// </summary>
        public bool V1
        {
            get { return _V1; }
            set { SetProperty(ref _V1, value); }
        }

        /// <summary>
        /// V1阀数值
        /// </summary>
        private string _V1Text = string.Empty;
        public string V1Text
        {
            get { return _V1Text; }
            set { SetProperty(ref _V1Text, value); }
        }

        private bool _V2;
        /// <summary>
        /// V2阀状态，true：开，false：关
        /// </summary>
        public bool V2
        {
            get { return _V2; }
            set { SetProperty(ref _V2, value); }
        }

        /// <summary>
        /// V2阀数值
        /// </summary>
        private string _V2Text = string.Empty;
        public string V2Text
        {
            get { return _V2Text; }
            set { SetProperty(ref _V2Text, value); }
        }

        private bool _V3;
        /// <summary>
        /// V3阀状态，true：开，false：关
        /// </summary>
        public bool V3
        {
            get { return _V3; }
            set { SetProperty(ref _V3, value); }
        }

        /// <summary>
        /// V3阀数值
        /// </summary>
        private string _V3Text = string.Empty;
        public string V3Text
        {
            get { return _V3Text; }
            set { SetProperty(ref _V3Text, value); }
        }

        private bool _V4;
        /// <summary>
        /// V4阀状态，true：开，false：关
        /// </summary>
        public bool V4
        {
            get { return _V4; }
            set { SetProperty(ref _V4, value); }
        }

        /// <summary>
        /// V4阀数值
        /// </summary>
        private string _V4Text = string.Empty;
        public string V4Text
        {
            get { return _V4Text; }
            set { SetProperty(ref _V4Text, value); }
        }

        private bool _V5;
        /// <summary>
        /// V5阀状态，true：开，false：关
        /// </summary>
        public bool V5
        {
            get { return _V5; }
            set { SetProperty(ref _V5, value); }
        }

        /// <summary>
        /// V5阀数值
        /// </summary>
        private string _V5Text = string.Empty;
        public string V5Text
        {
            get { return _V5Text; }
            set { SetProperty(ref _V5Text, value); }
        }

        private bool _V6;
        /// <summary>
        /// V6阀状态，true：开，false：关
        /// </summary>
        public bool V6
        {
            get { return _V6; }
            set { SetProperty(ref _V6, value); }
        }

        /// <summary>
        /// V6阀数值
        /// </summary>
        private string _V6Text = string.Empty;
        public string V6Text
        {
            get { return _V6Text; }
            set { SetProperty(ref _V6Text, value); }
        }

        /// <summary>
        /// IV pairs with IVText like the valves above. VInText and VOutText are set on their own
        /// and are not derived from IV.
        /// </summary>
        private bool _IV;
        /// <summary>
        /// 进气阀状态，true：开，false：关
        /// </summary>
        public bool IV
        {
            get { return _IV; }
            set { SetProperty(ref _IV, value); }
        }

        /// <summary>
        /// 进气阀数值
        /// </summary>
        private string _IVText = string.Empty;
        public string IVText
        {
            get { return _IVText; }
            set { SetProperty(ref _IVText, value); }
        }

        /// <summary>
        /// 外部阀数值
        /// </summary>
        private string _VExtVentText = string.Empty;
        /// <summary>
        /// Has no bool partner in this class, so only its text is available to a view.
        /// </summary>
        public string VExtVentText
        {
            get { return _VExtVentText; }
            set { SetProperty(ref _VExtVentText, value); }
        }
    }
}
