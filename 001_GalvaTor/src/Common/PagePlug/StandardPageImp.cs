/*
 * Keeps a page's objects in ObjectList, sorted ascending by Editable.ZIndex, and mirrors their
 * visuals into an InkPanel that it owns and exposes as UIElement. The public add, insert and
 * remove methods call an internal version that does the work and, only when that succeeds, push an
 * add or remove command on CommandManager. The Begin variants add objects on a thread-pool thread
 * one at a time, wait for each object's load-complete event before moving to the next, and then
 * run the completion and selection callbacks. Selection is set by replacing the panel adorner's
 * ControllerObjectList and refreshing it.
 */
using GalvaTor.Common.PagePlug.Command;
using GalvaTor.Common.PagePlug.InkPanel;
using GalvaTor.Common.PagePlug.Utils;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Command;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Threading;
using System.Threading;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.Utils.Communicate;

namespace GalvaTor.Common.PagePlug
{
    public class StandardPageImp : IPage
    {
        /// <summary>
        /// Created for each background batch, signalled when the current object reports that it has
        /// loaded, and set to null when the batch ends; while it is null, completion events are
        /// ignored.
        /// </summary>
        private EventWaitHandle m_LoadEventWaitHandle;
        private InkPanel.InkPanel m_CustomInkPanel;
        private readonly object m_BatchLock = new object();

        public bool CanSelected { get; set; } = true;

        public StandardPageImp()
        {
            PageInfo = new StandardPageInfo();
            ObjectList = new List<IObject>();

            m_CustomInkPanel = new InkPanel.InkPanel(this);
            // Raises LoadPageCompleteEvent when the panel is loaded; WPF can raise Loaded again if
            // the panel is removed and re-added to a visual tree, so subscribers may be called
            // more than once.
            m_CustomInkPanel.Loaded += CustomInkPanel_Loaded;
        }

        private void CustomInkPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (LoadPageCompleteEvent != null)
                LoadPageCompleteEvent(this);
        }


        public event LoadPageComplete LoadPageCompleteEvent;
        public IPageInfo PageInfo { get; private set; }

        public List<IObject> ObjectList { get; private set; }

        public virtual FrameworkElement UIElement
        {
            get { return m_CustomInkPanel; }
        }

        public void Add(IObject @object, bool isSelect, bool isChangeMode = true)
        {
            // When the object is null or there is no panel, nothing is selected and no command is
            // pushed.
            if (!this.AddInternal(@object))
                return;
            if (isSelect)
            {
                this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.Clear();
                this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.Add(@object);
                this.m_CustomInkPanel.ControllerAdorner.RefreshController();
                // Broadcasts a switch to Select ink mode through EventPool, tagged with the page's
                // AppToken, or with null when PageInfo is null.
                if (isChangeMode)
                    GalvaTor.Common.Utils.Communicate.EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, this, new InkModeChangeEventArgs(InkMode.Select, this.PageInfo?.AppToken));
            }
            CommandManager.Instance.Push(new AddObjectCommand(this, @object));
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Returns at once and adds the object in the background. The selection callback runs on
        /// the worker thread, so it marshals its adorner changes onto the panel's thread with
        /// Dispatcher.Invoke. The add command is pushed right away, before the object has reached
        /// ObjectList.
        /// </summary>
        public void BeginAdd(IObject @object, bool isSelect, Action addCompelete, bool isChangeMode = true)
        {
            if (!isSelect)
                this.BeginAdd(new List<IObject>() { @object }, addCompelete, null);
            else
                this.BeginAdd(new List<IObject>() { @object }, addCompelete, () => this.m_CustomInkPanel.Dispatcher.Invoke(() =>
                {
                    this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.Clear();
                    this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.Add(@object);
                    this.m_CustomInkPanel.ControllerAdorner.RefreshController();
                    if (isChangeMode)
                        GalvaTor.Common.Utils.Communicate.EventPool.Instance.DoEvent(InkModeChangeEventArgs.EVENT_ID, this, new InkModeChangeEventArgs(InkMode.Select, this.PageInfo?.AppToken));
                }));
            CommandManager.Instance.Push(new AddObjectCommand(this, @object));
        }

        /// <summary>
        /// Unlike Add, selecting the range does not broadcast an ink mode change; the list is
        /// rejected only when it is null or empty, or when there is no panel.
        /// </summary>
        public void AddRange(List<IObject> objects, bool isSelect)
        {
            if (!this.AddRangeInternal(objects))
                return;
            if (isSelect)
            {
                this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.Clear();
                this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.AddRange(objects);
                this.m_CustomInkPanel.ControllerAdorner.RefreshController();
            }
            CommandManager.Instance.Push(new AddObjectCommand(this, objects));
            this.InvalidateMeasure();
        }

        public void BeginAddRange(List<IObject> objects, bool isSelect, Action addCompelete)
        {
            if (!isSelect)
                this.BeginAdd(objects, addCompelete, null);
            else
                this.BeginAdd(objects, addCompelete, () => this.m_CustomInkPanel.Dispatcher.Invoke(() =>
                {
                    this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.Clear();
                    this.m_CustomInkPanel.ControllerAdorner.ControllerObjectList.AddRange(objects);
                    this.m_CustomInkPanel.ControllerAdorner.RefreshController();
                }));
            CommandManager.Instance.Push(new AddObjectCommand(this, objects));
        }

        /// <summary>
        /// Gives the object a ZIndex equal to index and raises each object from that list position
        /// onwards by one, which keeps list position and ZIndex lined up. Example: with ZIndex
        /// 0,1,2 and index 1, the new object gets 1 and the old ones become 0,2,3. The index must
        /// lie between 0 and Count for List.Insert.
        /// </summary>
        public void Insert(int index, IObject @object)
        {
            if (!this.CheckParam(@object))
                return;
            @object.CurrentPage = this;
            @object.StartWork();
            @object.Editable.ZIndex = index;
            for (int index1 = index; index1 < this.ObjectList.Count; ++index1)
                ++this.ObjectList[index1].Editable.ZIndex;
            // The visual goes into the panel at the same position as in ObjectList, so drawing
            // order matches list order.
            this.m_CustomInkPanel.InsertObjectVisual(index, @object.Visual);
            this.ObjectList.Insert(index, @object);
            CommandManager.Instance.Push(new AddObjectCommand(this, @object));
            this.InvalidateMeasure();
        }

        public void Remove(IObject @object)
        {
            if (!RemoveInternal(@object))
                return;
            CommandManager.Instance.Push(new RemoveObjectCommand(this, @object));
        }

        public void RemoveRange(List<IObject> objects)
        {
            if (!RemoveRangeInternal(objects))
                return;
            CommandManager.Instance.Push(new RemoveObjectCommand(this, objects));
        }

        public void Clear()
        {
            // The command is pushed before removal begins. Removal then walks from the end so that
            // indices stay valid while ObjectList shrinks.
            CommandManager.Instance.Push(new RemoveObjectCommand(this, ObjectList));
            for (int i = ObjectList.Count - 1; i >= 0; i--)
                RemoveInternal(ObjectList[i]);
        }

        public void InvalidateMeasure()
        {
            if (this.m_CustomInkPanel != null)
                this.m_CustomInkPanel.InvalidateMeasure();
        }

        public void Sort()
        {
            // Rebuilds the panel's visual list from scratch in ZIndex order, so drawing order
            // follows ZIndex values changed elsewhere only after this runs.
            ObjectList.Sort(new ZIndexCompare());
            this.m_CustomInkPanel.ObjectVisuals.Clear();
            ObjectList.ForEach(item => this.m_CustomInkPanel.ObjectVisuals.Add(item.Visual));
        }

        public void StartWork()
        {
            // The panel starts before the objects; StopWork stops the objects first and the panel
            // last.
            this.m_CustomInkPanel.Start();
            ObjectList.ForEach(item => item.StartWork());
        }

        public void StartWork(object workParam)
        {

        }

        public void StopWork()
        {
            ObjectList.ForEach(item =>
            {
                item.StopWork();
                // Stopping also makes each object unselectable, and StartWork here does not set
                // this back.
                if (item.Draggable.CanSelected)
                {
                    item.Draggable.CanSelected = false;
                }
            });

            this.m_CustomInkPanel.Stop();
        }

        public void StopWork(object workParam)
        {

        }

        public void Dispose()
        {
        }


        /// <summary>
        /// A new object gets ZIndex one above the highest existing one, which puts it on top. Example:
        /// with ZIndex 0,2 it gets 3. Returns false for null or when there is no panel.
        /// </summary>
        internal bool AddInternal(IObject @object)
        {
            if (!this.CheckParam(@object))
                return false;
            // The page is set and StartWork runs before the ZIndex is assigned and the visual is
            // added, so the object is started before its visual enters the panel.
            @object.CurrentPage = this;
            @object.StartWork();
            @object.Editable.ZIndex = this.NextZIndex();
            this.m_CustomInkPanel.AddObjectVisual(@object.Visual);
            this.ObjectList.Add(@object);
            // Because the new ZIndex is the largest, the sort leaves the object last in
            // ObjectList.
            this.ObjectList.Sort(new ZIndexCompare());
            return true;
        }

        internal bool AddRangeInternal(List<IObject> objects)
        {
            if (!this.CheckParam(objects))
                return false;
            // Objects get ZIndex values in list order: with existing 0 and 1, three new objects
            // get 2, 3 and 4. AddInternal skips null entries, and the call still reports success.
            foreach (IObject @object in objects)
                this.AddInternal(@object);
            return true;
        }

        internal bool RemoveInternal(IObject @object)
        {
            if (!this.CheckParam(@object))
                return false;
            // Stops the object and detaches it from the page before its visual leaves the panel,
            // then refreshes the adorner once the object is gone from ObjectList.
            @object.StopWork();
            @object.CurrentPage = null;
            this.m_CustomInkPanel.RemoveObjectVisual(@object.Visual);
            this.ObjectList.Remove(@object);
            this.m_CustomInkPanel.ControllerAdorner.RefreshController();
            this.ObjectList.Sort(new ZIndexCompare());
            return true;
        }

        internal bool RemoveRangeInternal(List<IObject> objects)
        {
            if (!this.CheckParam(objects))
                return false;
            foreach (IObject @object in objects)
                this.RemoveInternal(@object);
            return true;
        }

        private bool CheckParam(IObject @object)
        {
            return this.m_CustomInkPanel != null && @object != null;
        }

        private int NextZIndex()
        {
            // Starts at 0, so an empty page gives 0, and a page whose only ZIndex is -5 also gives
            // 0.
            int next = 0;
            foreach (IObject item in this.ObjectList)
                next = Math.Max(next, item.Editable.ZIndex + 1);
            return next;
        }

        private bool CheckParam(List<IObject> objects)
        {
            return this.m_CustomInkPanel != null && objects != null && objects.Count != 0;
        }

        private void BeginAdd(List<IObject> objects, Action completeAction, Action selectAction)
        {
            if (!this.CheckParam(objects))
                return;
            Dispatcher currentDispatcher = Dispatcher.CurrentDispatcher;

            ThreadPool.QueueUserWorkItem(obj =>
            {
                // One batch at a time, since the wait handle is shared with LoadObjectCompeleteEvent.
                lock (this.m_BatchLock)
                try
                {
                    this.m_LoadEventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
                    foreach (IObject item in objects)
                    {
                        // A manual-reset handle stays signalled until it is reset, so it is reset
                        // before each object to make that object's wait start from an unsignalled
                        // state.
                        this.m_LoadEventWaitHandle.Reset();

                        if (this.CheckParam(item))
                        {
                            // Subscribed before StartWork runs, so a completion raised during
                            // StartWork is still caught.
                            item.LoadObjectCompeleteEvent += this.LoadObjectCompeleteEvent;

                            item.CurrentPage = this;
                            // All list and panel changes happen on the panel's dispatcher thread;
                            // this worker thread only waits.
                            this.m_CustomInkPanel.Dispatcher.Invoke(() =>
                            {
                                item.StartWork();
                                this.m_CustomInkPanel.AddObjectVisual(item.Visual);
                                item.Editable.ZIndex = this.NextZIndex();
                                this.ObjectList.Add(item);
                                this.ObjectList.Sort(new ZIndexCompare());
                                this.InvalidateMeasure();
                            });

                            // Waits up to 5000 ms, so an object that never reports loading delays
                            // the batch by at most that much; the batch continues either way.
                            this.m_LoadEventWaitHandle.WaitOne(5000);
                        }
                    }

                    currentDispatcher.Invoke((Action)(() => this.m_LoadEventWaitHandle = null));

                    // Both callbacks run on the worker thread, with completion before selection.
                    if (completeAction != null)
                        completeAction();
                    if (selectAction != null)
                        selectAction();
                }
                catch (Exception)
                {
                    // On an exception, the remaining objects and both callbacks are skipped.
                    this.m_LoadEventWaitHandle = null;
                }
            });
        }

        private void LoadObjectCompeleteEvent(IObject @object)
        {
            // Unsubscribes first so each subscription reacts only once; when no batch is waiting,
            // the event has no further effect.
            @object.LoadObjectCompeleteEvent -= this.LoadObjectCompeleteEvent;
            if (this.m_LoadEventWaitHandle == null)
                return;
            this.m_LoadEventWaitHandle.Set();
        }
    }
}
