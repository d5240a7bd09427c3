namespace GalvaTor.RandomSelection.Entity
{
    /// <summary>
    /// The 4G online list: one string of '|'-separated entries such as "s12_a".
    /// </summary>
    class Online4GStudentResponseData : GroupResponseDataObj
    {
        public string recordset { get; set; }
    }
}
