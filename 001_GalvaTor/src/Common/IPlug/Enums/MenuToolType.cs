using System.ComponentModel;

namespace GalvaTor.Common.IPlug.Enums
{
    /// <summary>
    /// 菜单工具类型
    /// </summary>
    public enum MenuToolType
    {
        /// <summary>
        /// 通用菜单工具
        /// </summary>
        [Description("通用菜单工具")]
        CommonMenuTool = 1,
        /// <summary>
        /// 实用菜单工具
        /// </summary>
        [Description("实用菜单工具")]
        PracticalMenuTool,
        /// <summary>
        /// 其它菜单工具
        /// </summary>
        [Description("其它菜单工具")]
        OtherMenuTool
    }
}
