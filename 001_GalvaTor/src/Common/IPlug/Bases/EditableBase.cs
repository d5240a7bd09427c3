/*
 * Holds the edit permissions and edit state of a canvas object. Seven permission flags are exposed
 * through read-only virtual getters. Each getter is backed by a protected field that starts true,
 * so every permission is granted unless a subclass constructor clears the field or overrides the
 * getter. IsLock, IsMinimize, ZIndex and Litimg are plain auto-properties that callers set freely.
 */
using GalvaTor.Common.IPlug.Interfaces.Object;

namespace GalvaTor.Common.IPlug.Bases {
    /// <summary>
    /// 对象编辑信息基类
    /// </summary>
    public class EditableBase : IObjectEditable {
        /// <summary>
        /// 当前物件是否能够删除
        /// </summary>
        public virtual bool CanDelete {
            get {
                return m_CanDelete;
            }
        }

        /// <summary>
        /// 当前物件能否改变层级
        /// </summary>
        public virtual bool CanChangeLayer {
            get {
                return m_CanChangeLayer;
            }
        }

        /// <summary>
        /// 当前物件能否锁定
        /// </summary>
        public virtual bool CanLock {
            get {
                return m_CanLock;
            }
        }

        /// <summary>
        /// 当前物件能否添加来源
        /// </summary>
        public virtual bool CanAddSource {
            get {
                return m_CanAddSource;
            }
        }

        /// <summary>
        /// 当前物件能否复制
        /// </summary>
        public virtual bool CanCopy {
            get {
                return m_CanCopy;
            }
        }

        /// <summary>
        /// 当前物件能否最小化
        /// </summary>
        public virtual bool CanMinimize {
            get {
                return m_CanMinimize;
            }
        }

        /// <summary>
        /// 当前物件能否拖拽
        /// </summary>
        public virtual bool CanDrag
        {
            get
            {
                return m_CanDrag;
            }
        }

        /// <summary>
        /// 当前物件是否锁定
        /// </summary>
        public virtual bool IsLock {
            // ObjectControlBase.Move and ObjectInkBase.Move read this flag and skip the move while
            // it is true, so a locked object also triggers no page re-measure.
            get;
            set;
        }

        /// <summary>
        /// 当前物件是否最小化
        /// </summary>
        public virtual bool IsMinimize {
            // ObjectControlBase.Hide and Show set this to true and false together with the
            // element's visibility, so it mirrors whether the control is shown.
            get;
            set;
        }

        /// <summary>
        /// 当前物件的层级
        /// </summary>
        public virtual int ZIndex {
            get;
            set;
        }


        /// <summary>
        /// 当前物件的记录创建信息
        /// </summary>
        public virtual Litimg Litimg {
            get;
            set;
        }

        /// <summary>
        /// The fields are protected so a subclass constructor can revoke a permission before any
        /// caller reads it; InkEditableBase clears m_CanMinimize this way.
        /// </summary>
        protected bool m_CanDelete = true;

        protected bool m_CanChangeLayer = true;

        protected bool m_CanLock = true;

        protected bool m_CanAddSource = true;

        protected bool m_CanCopy = true;

        protected bool m_CanMinimize = true;

        protected bool m_CanDrag = true;

    }
}
