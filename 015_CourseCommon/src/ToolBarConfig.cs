namespace CourseCommon
{
    /// <summary>
    /// config\toolbar_config.xml: written by the tray when a class starts, read by the toolbar.
    /// </summary>
    public class ToolBarConfig
    {
        public string TeacherID { get; set; }
    }
}
