/*
 * Describes one main-menu button: an observable list of RangeMenuItem sub-entries plus a
 * BoardPMType value.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace Framework
{
    /// <summary>
    /// 主菜单按钮数据项
    /// </summary>
    public class ModuleMenuItem : ObservableObject
    {
        private ObservableCollection<RangeMenuItem> _RangeList = new ObservableCollection<RangeMenuItem>();

        /// <summary>
        /// 向列表项
        /// </summary>
        public ObservableCollection<RangeMenuItem> RangeList
        {
            get { return _RangeList; }
            set { SetProperty(ref _RangeList, value); }
        }

        private IXVOTRA.Common.Enum.BoardPMType _PMType;

        /// <summary>
        /// 局部放电类型
        /// </summary>
        public IXVOTRA.Common.Enum.BoardPMType PMType
        {
            get { return _PMType; }
            // Unlike RangeList, this setter raises no change notification, so a bound view keeps
            // showing the old value after PMType is reassigned.
            set { _PMType = value; }
        }
    }
}
