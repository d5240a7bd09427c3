namespace CourseToolBar
{
    /// <summary>
    /// Starts the toolbar on Windows 7 and later: the constructor runs the application and returns
    /// when it has shut down, so Program.Main goes on to end the process tree.
    /// </summary>
    public class StartupH
    {
        public StartupH()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
