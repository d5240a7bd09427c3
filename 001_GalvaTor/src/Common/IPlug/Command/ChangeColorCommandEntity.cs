/*
 * Bundles an operate target with a before and after ChangeColorEntity. All three values are set
 * once in the constructor and stay read-only outside the class, because their setters are private.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Operate;
using log4net;

namespace GalvaTor.Common.IPlug.Command
{
    public class ChangeColorCommandEntity
    {
        public ChangeColorCommandEntity(IObjectOperate<IObjectOperateElement> objectOperate, ChangeColorEntity oldValue, ChangeColorEntity newVlue)
        {
            Operate = objectOperate;
            OldValue = oldValue;
            NewValue = newVlue;
        }


        public IObjectOperate<IObjectOperateElement> Operate { private set; get; }
        public ChangeColorEntity OldValue { private set; get; }
        public ChangeColorEntity NewValue { private set; get; }

    }
}
