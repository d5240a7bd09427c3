/*
 * Declares completion handler signatures for get and send actions, each with its own event args.
 */
namespace CourseTray
{
    public delegate void GetActionCompletedEventHandler(object sender, GetActionCompletedEventArgs e);

    public delegate void SendActionCompletedEventHandler(object sender, SendActionCompletedEventArgs e);
}
