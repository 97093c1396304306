/*
 * Internal attribute that stores one default nullability flag for a class, struct, method,
 * interface or delegate. The constructor keeps the byte unchanged in the readonly Flag field.
 */
#nullable enable
using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// 应用程序编译器附件，用于表示可空性
    /// </summary>
    [AttributeUsage(
         AttributeTargets.Class
        | AttributeTargets.Struct
        | AttributeTargets.Method
        | AttributeTargets.Interface
        | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte flag) => Flag = flag;
    }
}
