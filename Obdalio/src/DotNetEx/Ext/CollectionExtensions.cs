/*
 * True only for a non-null sequence that yields at least one element.
 */
namespace Obdalio.DotNetEx.Ext
{
    public static class CollectionExtensions
    {
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> source) => source != null && source.Any();
    }
}
