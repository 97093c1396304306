/*
 * Builds a deep copy of an object by reflection. Strings and value types are returned as they are.
 * Arrays are rebuilt element by element. Any other object is created with Activator.CreateInstance
 * and filled from its instance properties, and each value is copied by a recursive call to this
 * same method.
 */
using System;
using System.Reflection;

namespace IXVOTRA.UI.Helper
{
    /// <summary>
    /// 对象克隆
    /// </summary>
    public static class ObjectDeepCloneHelper
    {
        /// <summary>
        /// 通过反射实现深复制，对属性无要求，甚至属性为private也会被copy
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T DeepCopyWithReflection<T>(T obj)
        {

            Type type = obj.GetType();

            // Strings and value types end the recursion and are handed back unchanged.
            if (obj is string || type.IsValueType)
                return obj;


            Object retval;
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = obj as Array;
                // The new array has the same element type and length, so an int[3] yields a new
                // int[3] whose items are each returned as-is by the check above.
                Array copied = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = array.GetValue(i);
                    // Null elements are stored as null without recursing.
                    copied.SetValue(item == null ? null : DeepCopyWithReflection(item), i);
                }
                // copied has the same runtime type as obj, which lets the result be cast back to
                // T.
                return (T)Convert.ChangeType(copied, obj.GetType());
            }

            else
            {
                retval = Activator.CreateInstance(obj.GetType());
                // Only properties are copied, not fields. Static ones are not included.
                PropertyInfo[] pros = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (PropertyInfo pro in pros)
                {
                    // Read-only properties, write-only properties and indexers are skipped,
                    // because the copy needs both a getter and a setter and calls them with no
                    // index arguments.
                    if (!pro.CanRead || !pro.CanWrite || pro.GetIndexParameters().Length > 0)
                        continue;
                    object data = pro.GetValue(obj, null);
                    // Null values are skipped, so the new object keeps whatever its constructor
                    // set.
                    if (data == null)
                        continue;

                    pro.SetValue(retval, DeepCopyWithReflection(data), null);

                }
                return (T)retval;


            }
        }
    }
}
