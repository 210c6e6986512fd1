/*
 * Reflection helper that decides from its IncludeAttribute whether a property takes part.
 */
using System.Reflection;
using System.Utility.Extensions.Attributes;

namespace System.Utility.Extentions
{
    public static class PropertyInfoExtentions
    {
        /// <summary>
        /// False when the property is marked [Include(false)].
        /// </summary>
        public static bool IsIncluded(this PropertyInfo property)
        {
            // GetCustomAttribute throws AmbiguousMatchException if more than one IncludeAttribute
            // is found.
            IncludeAttribute include = (IncludeAttribute)Attribute.GetCustomAttribute(property, typeof(IncludeAttribute));
            return include == null || include.Include;
        }
    }
}
