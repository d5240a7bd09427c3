/*
 * Builds a multipart/form-data request body as an in-memory byte list. Callers add text fields and
 * files in the order they should appear, then call PrepareFormData once to append the closing
 * delimiter, and read the bytes with GetFormData. Every part and the closing line use the current
 * Boundary value, so Boundary must be set before the first part is added and must not change
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CourseToolBar.Live
{
    public class MultiPartFormData
    {
        private readonly List<byte> _formData;

        /// <summary>
        /// Public and mutable. Changing it after parts were added leaves earlier delimiters with
        /// the old value.
        /// </summary>
        public string Boundary = "---------------------------7db1851cd1158";
        
        public MultiPartFormData()
        {
            _formData = new List<byte>();
        }

        public void AddFormText(string fieldName, string fieldValue)
        {
            //FieldName
            string streamsTemplate = FIELD_NAME;
            // For example, fieldName "a" with value "b" appends "--" + Boundary + "\r\n", then
            // `Content-Disposition: form-data; name="a"` followed by an empty line, then "b\r\n".
            streamsTemplate = string.Format(streamsTemplate, fieldName);
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes(("--" + this.Boundary + "\r\n")));
            // The extra "\r\n" makes the empty line that separates the part's headers from its
            // value.
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes((streamsTemplate + "\r\n\r\n")));
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes((fieldValue + "\r\n")));
        }

        /// <summary>
        /// Writes the boundary, the disposition header with both name and filename, and the
        /// Content-Type header, then an empty line. After that come the raw file bytes, which are
        /// not re-encoded, and a trailing "\r\n" that ends the part.
        /// </summary>
        public void AddFormFile(string fieldName, string fileName, byte[] fileContent, string contentType)
        {
            //FileContent
            string streamsTemplate1 = FILE_FIELD;
            string streamsTemplate2 = FILE_CONTENT_TYPE;
            streamsTemplate1 = string.Format(streamsTemplate1, fieldName, fileName);
            streamsTemplate2 = string.Format(streamsTemplate2, contentType);
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes("--" + this.Boundary + "\r\n"));
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes(streamsTemplate1 + "\r\n"));
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes(streamsTemplate2 + "\r\n\r\n"));
            _formData.AddRange(fileContent);
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes("\r\n"));
        }

        public void AddFormFile(string fieldName, string fileName, byte[] fileContent)
        {
            // Uses the generic binary type when the caller gives none.
            AddFormFile(fieldName, fileName, fileContent, "application/octet-stream");
        }

        /// <summary>
        /// Appends "--" + Boundary + "--", which ends the body. Parts added after this call land
        /// after the terminator, and a second call appends the terminator again.
        /// </summary>
        public void PrepareFormData()
        {
            //form end
            _formData.AddRange(Encoding.GetEncoding("UTF-8").GetBytes("--" + this.Boundary + "--"));
        }

        public List<byte> GetFormData()
        {
            // Returns the builder's own list, not a copy, so later additions or caller edits show
            // up in both.
            return _formData;
        }

        private const string FIELD_NAME = "Content-Disposition: form-data; name=\"{0}\"";
        private const string FILE_FIELD = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"";
        private const string FILE_CONTENT_TYPE = "Content-Type: {0}";
    }
}
