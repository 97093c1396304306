/*
 * Defines stored keyboard data: an Entity subclass holding a memory type and a string value, both
 * with change notification, that reports its attributes as JSON. It also declares a subclass
 * ending in VM that adds nothing.
 */
using Configuration;
using CommunityToolkit.Mvvm.ComponentModel;
using MaterialDesignThemesBase;

namespace Framework
{
    /// <summary>
    /// 键盘数据存储映射
    /// </summary>
    public class XKeyboardMemoryDataVM:XKeyboardMemoryData
    {
        /// <summary>
        /// Empty constructor; this subclass declares no members of its own.
        /// </summary>
        public XKeyboardMemoryDataVM()
        {
           
        }

    }

    /// <summary>
    /// 键盘数据存储
    /// </summary>
    public class XKeyboardMemoryData : Entity
    {
        private KeyboardMemoryType _MemoryType;

        public KeyboardMemoryType MemoryType
        {
            get { return _MemoryType; }
            set { SetProperty(ref _MemoryType, value); }
        }

        private string _MemoryValue;

       
        /// <summary>
        /// 数据值
        /// </summary>
        public string MemoryValue
        {
            get { return _MemoryValue; }
            set { SetProperty(ref _MemoryValue, value); }
        }


        public override string GetAttributes()
        {
            return JsonSerializerHelper.SerializeToString(this);
        }
    }
}
