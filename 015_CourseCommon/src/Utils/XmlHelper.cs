using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CourseCommon.Utils
{
    /// <summary>
    /// XML对象的序列化和反序列操作
    /// </summary>
    public static class XmlHelper
    {
        #region 反序列化操作
        /// <summary>
        /// 将XML字符串序列化为对象
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static TResult Deserialize<TResult>(string xmlString) where TResult : class
        {
            // Null or empty input gives null rather than a serializer error, so callers must check
            // for null.
            if (string.IsNullOrEmpty(xmlString))
                return null;

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(TResult));
                // The string is turned into UTF-8 bytes and read back with a UTF-8 reader, so both
                // sides agree on the encoding.
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlString)))
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return (TResult)xmlSerializer.Deserialize(reader);
                    }
                }
            }
            catch
            {
                // Any parse failure, such as malformed XML or a root element that does not match
                // TResult, also comes back as null.
                return null;
            }
        }

        /// <summary>
        /// Reads a TResult from an XML file. A missing file gives null; other errors reach the
        /// caller as exceptions.
        /// </summary>
        public static TResult DeserializeFromFile<TResult>(string path) where TResult : class
        {
            try
            {
                if (!File.Exists(path)) return null;
                XmlSerializer deSerial = new XmlSerializer(typeof(TResult));
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                {
                    using (XmlTextWriter xmlTextWriter = new XmlTextWriter(fs, new System.Text.UTF8Encoding(false)))
                    {
                        xmlTextWriter.Formatting = Formatting.Indented;
                        return deSerial.Deserialize(fs) as TResult;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// 序列化成文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <param name="path"></param>
        public static void SerializerToFile<T>(T t, string path, string fullName)
        {
            // All errors are swallowed here, so the caller gets no sign that a save failed.
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                XmlSerializerNamespaces msn = new XmlSerializerNamespaces();
                // The empty prefix and namespace pair keeps xsi and xsd declarations off the root
                // element.
                msn.Add("", "");  //这里是清空命名空间
                // Plain concatenation, so path must end with a separator: "...\config\" +
                // "RecordInfoConfig.xml".
                string sPath = path + fullName;
                // The runtime type is used, so a subclass is written with its own members. A null
                // t throws here, and the catch swallows it.
                XmlSerializer ser = new XmlSerializer(t.GetType());
                // FileMode.Create replaces any existing file at this path.
                using (FileStream fs = new FileStream(sPath, FileMode.Create))
                {
                    // UTF8Encoding(false) writes no byte-order mark.
                    using (XmlTextWriter xmlTextWriter = new XmlTextWriter(fs, new System.Text.UTF8Encoding(false)))
                    {
                        xmlTextWriter.Formatting = Formatting.Indented;
                        ser.Serialize(xmlTextWriter, t, msn);
                        xmlTextWriter.Flush();
                        xmlTextWriter.Close();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 将一个对象序列化为XML字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string Serialize<T>(T t)
        {
            try
            {
                // A null object gives null.
                if (t != null)
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(t.GetType());
                    using (MemoryStream stream = new MemoryStream())
                    {
                        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, new System.Text.UTF8Encoding(false)))
                        {
                            xmlTextWriter.Formatting = Formatting.Indented;
                            xmlSerializer.Serialize(xmlTextWriter, t);
                            xmlTextWriter.Flush();
                            xmlTextWriter.Close();
                            // ToArray still works after the writer has closed the MemoryStream.
                            // Invalid bytes throw and end in the catch as null.
                            return new System.Text.UTF8Encoding(false, true).GetString(stream.ToArray());
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }

}
