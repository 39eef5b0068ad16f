// Small helpers the co-authoring commands call on arrays.
namespace SolleNix.Extension.CoAuthor
{
    public static class CoAuthorExtensions
    {
        /// <summary>True for an array holding at least one element.</summary>
        public static bool IsNotEmpty<T>(this T[] array)
        {
            return array != null && array.Length > 0;
        }
    }
}
