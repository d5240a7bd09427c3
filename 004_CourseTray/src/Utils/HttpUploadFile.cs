using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace CourseTray.Utils
{
    /// <summary>
    /// Posts a multipart/form-data body: one part per parameter, a file part for a FileParameter,
    /// a text part for anything else.
    /// </summary>
    public class HttpUploadFile
    {
        public class FileParameter
        {
            public byte[] File { get; set; }
            public string FileName { get; set; }
            public string ContentType { get; set; }

            public FileParameter(byte[] file, string fileName, string contentType)
            {
                File = file;
                FileName = fileName;
                ContentType = contentType;
            }
        }

        private const string Boundary = "---------------------------7db1851cd1158";

        public static HttpWebResponse PostFormData(string url, Dictionary<string, object> postParameters)
        {
            byte[] formData = GetMultipartFormData(postParameters);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + Boundary;
            request.ContentLength = formData.Length;
            request.Timeout = 10000;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(formData, 0, formData.Length);
            }
            return (HttpWebResponse)request.GetResponse();
        }

        private static byte[] GetMultipartFormData(Dictionary<string, object> postParameters)
        {
            var formData = new List<byte>();
            var encoding = Encoding.UTF8;
            foreach (var param in postParameters)
            {
                formData.AddRange(encoding.GetBytes("--" + Boundary + "\r\n"));
                var file = param.Value as FileParameter;
                if (file != null)
                {
                    formData.AddRange(encoding.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n", param.Key, file.FileName, file.ContentType)));
                    formData.AddRange(file.File);
                }
                else
                {
                    formData.AddRange(encoding.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}", param.Key, param.Value)));
                }
                formData.AddRange(encoding.GetBytes("\r\n"));
            }
            formData.AddRange(encoding.GetBytes("--" + Boundary + "--\r\n"));
            return formData.ToArray();
        }
    }
}
