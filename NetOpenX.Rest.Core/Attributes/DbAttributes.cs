using System;

namespace NetOpenX.Rest.Core.Attributes
{
    /// <summary>
    /// The table a model class is read from, its key column(s) (comma separated, in the order of the id's
    /// ';'-separated parts) and its default sort.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DbTableAttribute : Attribute
    {
        public DbTableAttribute(string name, string key)
        {
            Name = name;
            Key = key;
        }

        public string Name { get; }

        public string Key { get; }

        public string Sort { get; set; }
    }

    /// <summary>The column a property reads from when its name differs from the property's.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbFieldAttribute : Attribute
    {
        public DbFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>A property that is no column of the model's table.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DbIgnoreAttribute : Attribute
    {
    }
}
