using System;
using System.Collections.Generic;

namespace GalvaTor.Common.Utils.Exception
{
    /// <summary>
    /// Numbered error codes and their messages. Each public KeyValuePair&lt;int, string&gt; field
    /// becomes an entry in Dic_Exs.
    /// </summary>
    public static class ExceptionDefine
    {
        public static Dictionary<int, string> Dic_Exs = new Dictionary<int, string>();
        public static readonly KeyValuePair<int, string> UnknowEx = new KeyValuePair<int, string>(-9999, "未知异常");
        public static readonly KeyValuePair<int, string> ConvertIObjectToJsonEx = new KeyValuePair<int, string>(-9998, "对象转换为Json错误");
        public static readonly KeyValuePair<int, string> ConvertJsonToIObjectEx = new KeyValuePair<int, string>(-9997, "Json转换为对象错误");
        public static readonly KeyValuePair<int, string> CloneIObjectEx = new KeyValuePair<int, string>(-9996, "克隆对象错误");
        public static readonly KeyValuePair<int, string> ConvertIPageToJsonEx = new KeyValuePair<int, string>(-9995, "页转换为Json错误");
        public static readonly KeyValuePair<int, string> ConvertJsonToIPageEx = new KeyValuePair<int, string>(-9994, "Json转换为页错误");

        /// <summary>
        /// Field initializers run before this body, so every code is set when it is read. A new
        /// public field of this type is registered automatically. Two fields with the same key make
        /// Add throw, and the type fails to initialize.
        /// </summary>
        static ExceptionDefine()
        {
            foreach (var field in typeof(ExceptionDefine).GetFields())
            {
                // Dic_Exs is a Dictionary, not a KeyValuePair, so the type check skips it.
                if (field.IsPublic && field.FieldType == typeof(KeyValuePair<int, string>))
                {
                    var kvp = (KeyValuePair<int, string>)field.GetValue(null);
                    Dic_Exs.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }
}
