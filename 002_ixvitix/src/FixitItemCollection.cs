using System.Collections.Generic;

namespace ixvitix
{
    /// <summary>
    /// 修复项目集合
    /// </summary>
    internal class FixitItemCollection
    {
        /// <summary>
        /// 项目集合
        /// </summary>
        public Dictionary<string,FixitItem> Collection { get; } = new Dictionary<string, FixitItem>();

        public void Add(FixitItem item)
        {
            Collection.Add(item.Name,item);
        }

        public void Remove(FixitItem item)
        {
            Collection.Remove(item.Name);
        }

        public FixitItem this[string itemName]
        {
            get
            {
                if (Collection.ContainsKey(itemName))
                {
                    return Collection[itemName];
                }
                var item = new FixitItem() {Name = itemName};
                Add(item);
                return item;
            }
        }
    }
}
