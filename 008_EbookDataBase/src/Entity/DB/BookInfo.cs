/*
 * Maps a row of the BookInfo table, keyed by id and domain, and reads a creation time out of a
 * JSON content string. GetCreateTime expects a top-level "recordset" object holding a
 * "create_time" value that DateTime.TryParse accepts.
 */
using Ebook.Utils;
using Newtonsoft.Json.Linq;
using System;

namespace Ebook.DataBase.Entity.DB
{
    [Table("BookInfo")]
    public class BookInfo
    {
        [Column("id", true)]
        public string id { get; set; }
        [Column("domain", true)]
        public string domain { get; set; }
        [Column("create_time")]
        public DateTime create_time { get; set; }
        [Column("content")]
        public string content { get; set; }

        /// <summary>
        /// 从content中获取入库时间
        /// </summary>
        /// <param name="content"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool GetCreateTime(string content, out DateTime dt)
        {
            // DateTime.MinValue and false are the result for null or unparsable JSON, a missing
            // recordset or a rejected date; exceptions are logged, not thrown.
            dt = DateTime.MinValue;
            try
            {
                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(content);
                if(obj != null)
                {
                    var recordsetJObject = obj["recordset"];
                    // If recordset lacks create_time, the indexer gives null and ToString throws,
                    // which the catch turns into false.
                    if(recordsetJObject!= null && DateTime.TryParse(recordsetJObject["create_time"].ToString(),out var dt2))
                    {
                        dt = dt2;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e.ToString());
            }
            return false;
        }
    }
}
