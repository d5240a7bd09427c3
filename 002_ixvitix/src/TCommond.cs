using System.Collections.Generic;

namespace ixvitix
{
    /// <summary>
    /// 启动参数解析类
    /// </summary>
    public class TCommond
    {
        /// <summary>
        /// 添加Commond前缀
        /// </summary>
        /// <param name="param"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public static string AddHeader(string param, string header = "--")
        {
            return header + param;
        }

        /// <summary>
        /// 完整启动命令
        /// </summary>
        public string CommondString { get; private set; } = string.Empty;

        private Dictionary<string, string> _commondDict = new Dictionary<string, string>();
        public TCommond(string[] args)
        {
            Load(args);
        }

        public void Load(string[] args)
        {
            foreach (string commond in args)
            {
                string[] tmp = commond.Split('=');
                //只有头 没赋值
                if (1.Equals(tmp.Length))
                {
                    _commondDict[tmp[0].Replace("--", string.Empty)] = string.Empty;
                }
                //除去头赋值前没内容 直接赋值
                if (1 < tmp.Length)
                {
                    _commondDict[tmp[0].Replace("--", string.Empty)] = tmp[1];
                }
                //启动命令行完整记录
                CommondString = CommondString + commond + " ";
            }
        }

        /// <summary>
        /// 是否包含参数
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Contain(string name)
        {
            return _commondDict.ContainsKey(name);
        }

        /// <summary>
        /// 获得参数赋值 不存在返回String.Empty
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string Get(string name)
        {
            if (!_commondDict.ContainsKey(name))
                return string.Empty;
            return _commondDict[name];
        }

        /// <summary>
        /// 重载[]
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string this[string name]
        {
            get
            {
                if (!_commondDict.ContainsKey(name))
                    return string.Empty;
                return _commondDict[name];
            }
            set
            {
                _commondDict[name] = value;
            }
        }
    }
}
