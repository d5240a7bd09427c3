/*
 * Declares a callback that takes only a sender object and returns nothing.
 */
namespace CourseTray.Utils
{
    public delegate void TimeoutCaller(object sender);
}
