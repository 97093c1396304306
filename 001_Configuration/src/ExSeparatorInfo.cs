/*
 * Describes a separator option and whether it is the current one. Only IsCurrent raises change
 * notifications through SetProperty; Separator is a plain auto-property.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Configuration
{
    /// <summary>
    /// 分隔符
    /// </summary>
    public class ExSeparatorInfo : ObservableObject
    {
        /// <summary>
        ///  分隔符
        /// </summary>
        public string Separator { get; set; }

        bool _isCurrent;
        /// <summary>
        /// 是否为系统配置的默认值
        /// </summary>
        public bool IsCurrent
        {
            get => _isCurrent;
            set => SetProperty(ref _isCurrent, value);
        }
    }
}
