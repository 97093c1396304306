/*
 * Deep-copies any object by writing it to JSON with Newtonsoft.Json and reading it back.
 */
using Newtonsoft.Json;

namespace IXVOTRA.UI.Helper
{
    /// <summary>
    /// 对象深复制（经 JSON 往返，复制公开可读写的属性；集合与其元素都是新对象）
    /// </summary>
    public static class ObjectDeepCloneExtension
    {
        public static T DeepClone<T>(this T obj)
        {
            if (obj == null)
                return obj;
            // The object is read back as its runtime type, not as T, so a derived object stays
            // derived.
            return (T)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(obj), obj.GetType());
        }
    }
}
