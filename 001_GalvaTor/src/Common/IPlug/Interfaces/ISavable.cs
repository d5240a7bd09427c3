using System.Collections.Generic;

namespace GalvaTor.Common.IPlug.Interfaces
{
    /// <summary>
    /// 保存数据接口
    /// </summary>
    public interface ISavable
    {
        /// <summary>
        /// 获取对象数据
        /// </summary>
        /// <returns></returns>
        List<IPage> GetObjectData();

        /// <summary>
        /// 设置对象数据
        /// </summary>
        /// <param name="pages">保存数据</param>
        void SetObjectData(List<IPage> pages);
    }
}
