using System.Collections.Generic;

namespace CourseTray.Utils
{
    /// <summary>
    /// A student of the class roster with the id of the answer clicker bound to them.
    /// </summary>
    public class StudentInfo
    {
        public string userid { get; set; }

        public string datiqi_id { get; set; }
    }

    /// <summary>
    /// Reply of Classes/getStudentByClassid.
    /// </summary>
    public class GetStudentByClassidResponse
    {
        public List<StudentInfo> recordset { get; set; }
    }
}
