namespace GalvaTor.SpotLight
{
    /// <summary>
    /// 灯的类型
    /// </summary>
    public enum LightType
    {
        /// <summary>
        /// 开灯
        /// </summary>
        Open = 0,
        /// <summary>
        /// 关灯
        /// </summary>
        Close = 1
    }
}
