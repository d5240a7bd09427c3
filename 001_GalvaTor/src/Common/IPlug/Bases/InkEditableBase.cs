/*
 * Ink edit permissions: as EditableBase, but minimizing is switched off.
 */
namespace GalvaTor.Common.IPlug.Bases {
    public class InkEditableBase : EditableBase {
        public InkEditableBase()
            : base() {
            m_CanMinimize = false;
        }
    }
}
