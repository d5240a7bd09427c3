/*
 * Gives command classes a shared IsCurrentPage check that asks the global EventPool whether a
 * given page is the current one.
 */
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.Utils.Communicate;

namespace GalvaTor.Common.IPlug.Command
{
    public class CommandBase
    {
        public CommandBase()
        { 
            
        }




        protected bool IsCurrentPage(IPage page)
        {
            IsCurrentPageEventArgs args = new IsCurrentPageEventArgs(page);
            // Handlers write their answer into args, so IsCurrentPage is read only after DoEvent
            // returns.
            EventPool.Instance.DoEvent(IsCurrentPageEventArgs.EVENT_ID, this, args);

            return args.IsCurrentPage;
        }

    }
}
