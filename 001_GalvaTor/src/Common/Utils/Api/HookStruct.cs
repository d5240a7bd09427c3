namespace GalvaTor.Common.Utils.Api
{
    ///键盘Hook结构
    public struct HookStruct
    {
        /// <summary>
        /// Field order and sizes make up the sequential marshalled layout, so do not reorder them.
        /// </summary>
        public int VkCode;   //定一个虚拟键码。该代码必须有一个价值的范围1至254
        public int ScanCode; // 指定的硬件扫描码的关键
        public int Flags;  // 键标志
        public int Times; // 指定的时间戳记的这个讯息
        public nint DwExtraInfo; // 指定额外信息相关的信息
    }
}
