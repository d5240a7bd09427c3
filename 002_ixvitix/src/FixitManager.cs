using System.Collections.Generic;
using System.Windows;

namespace ixvitix
{
    /// <summary>
    /// 修复管理类
    /// </summary>
    internal class FixitManager
    {
        private readonly Dictionary<string, IFixitManager> _managers = new Dictionary<string, IFixitManager>();

        public FixitManager()
        {
            _managers.Add("Client",new FixitManagerClient());
        }

        /// <summary>
        /// 执行安装操作
        /// 安装或升级时调用
        /// </summary>
        public void Install()
        {
            foreach (var itemManager in _managers.Values)
            {
                itemManager.Install();
            }
            //卸载EbagService
            FixitCommon.RemoveEbagService();
        }

        public void Check()
        {
            foreach (var itemManager in _managers.Values)
            {
                itemManager.Check();
            }
        }

        public void Fix()
        {
            foreach (var itemManager in _managers.Values)
            {
                itemManager.Fix();
            }
        }

        public IFixitManager this[string name]
        {
            get
            {
                if (_managers.ContainsKey(name))
                {
                    return _managers[name];
                }
                return null;
            }
        }
    }
}
