/*
 * Declares a handler signature that receives only RFIDStatusEventArgs, with no sender.
 */
namespace CourseTray
{
    public delegate void RFIDStatusChangedEventHandler(RFIDStatusEventArgs e);
}
