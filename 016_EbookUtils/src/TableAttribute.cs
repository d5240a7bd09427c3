using System;

namespace Ebook.Utils
{
    /// <summary>
    /// The table an entity is stored in when SQLiteEngine is given no table name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
