/*
 * Internal nullability attribute that keeps one flag byte for each type position in NullableFlags.
 * The single-byte constructor wraps its flag in a one-element array.
 */
#nullable enable
using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// 为参数、字段或属性，指定可空性
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Property
        | AttributeTargets.Field
        | AttributeTargets.Event
        | AttributeTargets.Parameter
        | AttributeTargets.ReturnValue
        | AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag) => NullableFlags = new byte[] { flag };

        /// <summary>
        /// Stores the caller's array reference as given; null is accepted.
        /// </summary>
        public NullableAttribute(byte[] flags) => NullableFlags = flags;
    }
}
