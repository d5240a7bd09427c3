/*
 * Shows, refreshes and hides an object's operation controller.
 */
namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    public interface IObjectController
    {
        void ShowController();

        void RefreshController();

        void HideController();
    }
}
