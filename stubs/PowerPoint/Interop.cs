// Stand-in for Microsoft.Office.Interop.PowerPoint (the interop types of PowerPoint, a host program
// that is not rebuilt): the interfaces and enum values 003's PPTController uses. Nothing here runs
// PowerPoint; with no running instance the controller falls back to keys, as its code says.
namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpViewType
    {
        ppViewSlide = 1,
        ppViewNormal = 9
    }

    public enum PpSlideShowState
    {
        ppSlideShowRunning = 1,
        ppSlideShowPaused = 2,
        ppSlideShowDone = 5
    }

    public interface Application
    {
        Presentation ActivePresentation { get; }
        DocumentWindow ActiveWindow { get; }
    }

    public interface Presentation
    {
        SlideShowWindow SlideShowWindow { get; }
        SlideShowSettings SlideShowSettings { get; }
        Slides Slides { get; }
    }

    public interface DocumentWindow
    {
        PpViewType ViewType { get; }
        Selection Selection { get; }
    }

    public interface Selection
    {
        SlideRange SlideRange { get; }
    }

    public interface SlideRange
    {
        int SlideNumber { get; }
    }

    public interface SlideShowSettings
    {
        SlideShowWindow Run();
    }

    public interface SlideShowWindow
    {
        SlideShowView View { get; }
        float Top { get; set; }
        void Activate();
    }

    public interface SlideShowView
    {
        PpSlideShowState State { get; }
        void GotoSlide(int index);
        void Previous();
        void Next();
        void Exit();
    }

    public interface Slides
    {
        int Count { get; }
        Slide this[int index] { get; }
    }

    public interface Slide
    {
        void Select();
    }
}
