/*
 * Undoes and redoes z-index changes. Each ObjectLayerEntity holds one object's old and new ZIndex,
 * and the command writes one of the two onto every entry's object. It then calls Sort on the page
 * so the page's order follows the new values. The page check uses the first entry's object's
 * CurrentPage, not the stored page, so the list must hold at least one entry, because First throws
 * on an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.PagePlug.Command
{
    internal class ChangeObjectLayerCommand : CommandBase, ICommand
    {
        #region Private Solid Field

        private readonly StandardPageImp _page;
        private readonly List<ObjectLayerEntity> _objects = new List<ObjectLayerEntity>();

        #endregion

        #region ChangeObjectLayerCommand

        public ChangeObjectLayerCommand(StandardPageImp pageImp, ObjectLayerEntity objectLayerEntity)
        {
            _page = pageImp;
            _objects.Add(objectLayerEntity);
        }

        public ChangeObjectLayerCommand(StandardPageImp pageImp, List<ObjectLayerEntity> objectLayerEntities)
        {
            _page = pageImp;
            _objects.AddRange(objectLayerEntities);
        }

        #endregion

        #region Function part

        public bool Undo()
        {
            if (!IsCurrentPage(_objects.First().Object.CurrentPage))
            {
                return false;
            }

            // Every ZIndex is written before Sort runs, so the page reorders once for the whole
            // batch.
            _objects.ForEach(item => { item.Undo(); });

            _page.Sort();

            return true;
        }

        public bool Redo()
        {
            if (!IsCurrentPage(_objects.First().Object.CurrentPage))
            {
                return false;
            }

            _objects.ForEach(item => { item.Redo(); });

            _page.Sort();

            return true;
        }

        #endregion
    }

    /// <summary>
    /// One object's z-index before and after a layer change. Undo assigns OldZIndex to
    /// Object.Editable.ZIndex and Redo assigns NewZIndex, so either can be called again and again
    /// with the same result.
    /// </summary>
    internal class ObjectLayerEntity 
    {
        public ObjectLayerEntity(int oldZ, int newZ, GalvaTor.Common.IPlug.Interfaces.Object.IObject @object)
        {
            OldZIndex = oldZ;

            NewZIndex = newZ;

            Object = @object;
        }

        public int OldZIndex { get; private set; }

        public int NewZIndex { get; private set; }

        public IObject Object { get; private set; }

        public void Undo()
        {
            Object.Editable.ZIndex = OldZIndex;
        }

        public void Redo()
        {
            Object.Editable.ZIndex = NewZIndex;
        }
    }
}
