namespace Microsoft.CodeAnalysis
{
    // Summary:
    //     Indicates the attributed type is to be embedded in referencing assemblies.
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        //
        // Summary:
        //     Initializes a new instance of the Microsoft.CodeAnalysis.EmbeddedAttribute
        //     class.
        public EmbeddedAttribute() { }
    }
}

namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>Indicates that the compiler can accept null values when there is ambiguity.</summary>
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Property
        | AttributeTargets.Field
        | AttributeTargets.Event
        | AttributeTargets.Parameter
        | AttributeTargets.ReturnValue
        | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    [Microsoft.CodeAnalysis.Embedded]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>Flags describing the nullability of the element and its type arguments.</summary>
        public readonly byte[] NullableFlags;

        /// <summary>
        /// Initializes the attribute with a single byte flag applied to an entire symbol.
        /// </summary>
        /// <param name="value">Determines whether the element is non-nullable, nullable, or oblivious.</param>
        public NullableAttribute(byte value) => NullableFlags = new byte[] { value };
        /// <summary>
        /// Initializes the attribute with an array of byte flags describing elements of a type.
        /// </summary>
        /// <param name="value">Determines whether the elements are non-nullable, nullable, or oblivious.</param>
        public NullableAttribute(byte[] value) => NullableFlags = value;
    }

    /// <summary>Specifies the default nullable context used in all source within an assembly, including "locally" source within the assembly. It may be elided in metadata if it would have no effect.</summary>
    [AttributeUsage(
        AttributeTargets.Class
        | AttributeTargets.Struct
        | AttributeTargets.Method
        | AttributeTargets.Interface
        | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    [Microsoft.CodeAnalysis.Embedded]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>The default nullability flag.</summary>
        public readonly byte Flag;

        /// <summary>
        /// Initializes the attribute with a single byte flag.
        /// </summary>
        /// <param name="value">Determines whether the element is non-nullable, nullable, or oblivious.</param>
        public NullableContextAttribute(byte value) => Flag = value;
    }
}
