namespace GalvaTor.RandomSelection
{
    /// <summary>
    /// 当表扬的委托
    /// </summary>
    /// <param name="data">学生数据</param>
    public delegate void PraiseEventHandler(StudentData data);
}
