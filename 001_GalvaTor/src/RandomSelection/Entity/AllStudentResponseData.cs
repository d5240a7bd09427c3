namespace GalvaTor.RandomSelection.Entity
{
    /// <summary>
    /// The class roster: the responder's answer shape (a list of StudentInfo).
    /// </summary>
    class AllStudentResponseData : GalvaTor.Responder.ResponseData
    {
    }
}
