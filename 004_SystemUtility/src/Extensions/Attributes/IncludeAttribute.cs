namespace System.Utility.Extensions.Attributes
{
    /// <summary>
    /// Marks whether DBHelper.PopulateObject fills a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IncludeAttribute : Attribute
    {
        public IncludeAttribute(bool include)
        {
            Include = include;
        }

        public bool Include { get; private set; }
    }
}
