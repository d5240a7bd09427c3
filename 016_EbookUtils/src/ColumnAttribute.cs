using System;

namespace Ebook.Utils
{
    /// <summary>
    /// A stored property: its column name, and whether it is part of the primary key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name, bool isPrimaryKey = false)
        {
            Name = name;
            IsPrimaryKey = isPrimaryKey;
        }

        public string Name { get; }
        public bool IsPrimaryKey { get; }
    }
}
