/*
 * Lets the user select objects on an ink panel's current page and move, rotate, scale, clone,
 * lock, minimize and reorder them through handles and buttons drawn in an adorner over the panel.
 * ControllerObjectList is the shared selection: RefreshController rebuilds the handles, the
 * operate bar and the editor buttons from it, and ResetParam deselects its objects and collapses
 * every child by arranging it into a zero rectangle. During a handle drag, each delta changes the
 * objects live by the step since m_LastPoint. When the drag completes, the matching operation
 * pushes one command carrying the total change since m_StartPoint. Drag, editor and operate
 * children sit in three VisualCollections that are exposed in that order as one list of visual
 * children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using GalvaTor.Common.IPlug.Command;
using GalvaTor.Common.IPlug.Events;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.IPlug.Utils;
using GalvaTor.Common.PagePlug.Control;
using GalvaTor.Common.PagePlug.Log;
using GalvaTor.Common.UI.CustomButton;
using GalvaTor.Common.UI.CustomThumb;
using GalvaTor.Common.Utils;
using GalvaTor.Common.Utils.Communicate;
using GalvaTor.Common.Utils.Log;
using Newtonsoft.Json;
using CommandManager = GalvaTor.Common.IPlug.Command.CommandManager;

namespace GalvaTor.Common.PagePlug.InkPanel
{
  /// <summary>
  /// Acts as the object controller for one InkPanel. Every handle thumb shares the same three drag
  /// handlers, and each operation method returns at once unless the sender is its own thumb.
  /// </summary>
  internal class ControllerAdorner:Adorner,IObjectController
  {
    #region Field

    /// <summary>
    /// The adorned panel, which supplies the current page, its object list, the stylus points used
    /// for hit selection, and the collection of minimized thumbnails.
    /// </summary>
    private InkPanel m_InkPanel;

    // Drag
    private VisualCollection m_DragChildren;
    /// <summary>
    /// Covers the whole selection bounds, so dragging anywhere inside the frame moves the objects
    /// through Drag.
    /// </summary>
    private Thumb _mSelectionThumb;
    private Thumb _mDragLeftThumb;
    private Thumb _mDragTopLeftThumb;
    private Thumb _mDragTopThumb;
    /// <summary>
    /// This is a Button rather than a Thumb, and clicking it deletes the selection. It therefore
    /// takes no part in the drag handlers.
    /// </summary>
    private Button _mTopRightButton;
    private Thumb _mDragRightThumb;
    private Thumb _mDragBottomRightThumb;
    private Thumb _mDragBottomThumb;
    private Thumb _mDragBottomLeftThumb;
    /// <summary>
    /// Move handle used instead of the frame when any selected object cannot scale. It has its own
    /// Drag_ handlers, so it skips Drag() and the clone logic.
    /// </summary>
    private Thumb _mDragButton;
    private Thumb _mDragRotateThumb;
    /// <summary>
    /// Mouse position in adorner coordinates when the drag began. The completion handlers take the
    /// total vector from this point.
    /// </summary>
    private Point m_StartPoint;
    /// <summary>
    /// Position at the previous delta. Live steps are measured from here, so each step applies only
    /// the new movement.
    /// </summary>
    private Point m_LastPoint;
    /// <summary>
    /// Centre of the selection bounds, captured at drag start. It is the pivot for rotation, and a
    /// value of (0,0) tells Rotate that no centre is set.
    /// </summary>
    private Point m_CenterPoint;
    /// <summary>
    /// Holds the original selection during a clone drag. A non-null value means the clones for this
    /// drag already exist.
    /// </summary>
    private List<IObject> m_TempCopyObjList;
    /// <summary>
    /// True only when every selected object allows geometric scaling. It is computed once per drag
    /// so that all corner steps use the same mode.
    /// </summary>
    private bool m_IsGeometricScale;
    private CustomImgTextButton m_DeleteButton;
    private CustomImgTextButton m_LayerButton;
    private CustomImgTextButton m_LockButton;
    private CustomImgTextButton m_AddButton;
    private CustomImgTextButton m_UnlockButton;

    // Editor
    private VisualCollection m_EditorChildren;
    private CustomImgTextButton m_MinimizeButton;
    private EditorControl m_EditorControl;
    /// <summary>
    /// Mouse position in panel coordinates at the start of a minimized-thumbnail drag.
    /// </summary>
    private Point m_MinimizePoint;
    /// <summary>
    /// Top-left corner of the dragged thumbnail within the panel, to which the final drag change is
    /// added.
    /// </summary>
    private Point m_TopLeft;
    private CustomImgTextButton m_CopyButton;

    // Opeate
    private VisualCollection m_OperateChildren;
    private OperateControl m_OperateControl;

    #endregion

    #region Property

    /// <summary>
    /// 获取一个集合，表示控制器控制的对象
    /// </summary>
    public List<IObject> ControllerObjectList { get; private set; }

    /// <summary>
    /// 获取一个值，表示控制器类型
    /// </summary>
    public ControllerType ControllerType { get; private set; }

    #endregion

    #region Construct

    public ControllerAdorner(InkPanel adornedElement) : base(adornedElement)
    {
      // When another element raises a focus change, this controller drops its selection (see
      // FocusChangeEvent).
      EventPool.Instance.RegisterEvent(FocusChangeEventArgs.EVENT_ID, FocusChangeEvent);
      // The collections must exist before the Init methods run, because those methods add children
      // to them.
      m_DragChildren = new VisualCollection(this);
      m_OperateChildren = new VisualCollection(this);
      m_EditorChildren = new VisualCollection(this);
      m_InkPanel = adornedElement;
      ControllerObjectList = new List<IObject>();
      // InitOperator runs before any ResetParam call can happen, because ResetParam calls
      // m_OperateControl.ClearButton.
      InitDragThumb();
      InitOperator();
      InitEditor();
    }

    private void FocusChangeEvent(object sender, EventArgs e)
    {
      if(!(e is FocusChangeEventArgs)) return;
      // Clears the selection only when the focused element is something other than this adorner.
      if(!ReferenceEquals((e as FocusChangeEventArgs).Ele,this)) ResetParam();
    }
    #endregion

    #region DoControllerMethod


    /// <summary>
    /// 刷新控制器
    /// </summary>
    public void RefreshController()
    {
      // A public refresh always resets, which rebuilds the operate buttons from the current
      // selection.
      RefreshController(true);
    }

    /// <summary>
    /// 刷新控制器
    /// </summary>
    /// <param name="isReset">是否重置标志位</param>
    internal void RefreshController(bool isReset)
    {
      // The list is copied because ResetParam clears ControllerObjectList. Without the copy, a
      // reset refresh would lose the selection it is meant to redraw.
      var objects=new List<IObject>();
      objects.AddRange(ControllerObjectList);
      if(isReset) ResetParam();
      var lockObjects=new List<IObject>();
      var unlockObjects=new List<IObject>();
      foreach(var obj in objects)
      {
        // Objects that are no longer on the current page drop out of the selection.
        if(!m_InkPanel.CurrentPage.ObjectList.Contains(obj)) continue;
        if(obj.Editable.IsLock)
        {
          lockObjects.Add(obj);
        }
        else
        {
         unlockObjects.Add(obj);
        }
      }
      // A selection made only of locked objects shows just the frame and the unlock button. In a
      // mixed selection the locked objects are left out: with two locked objects and one unlocked,
      // the handles and the new selection cover only the unlocked one.
      if (lockObjects.Count>0&&unlockObjects.Count==0)
      {
        ShowLockButton(lockObjects);
        ControllerObjectList=lockObjects;
        return;
      }
      //Drag
      ShowDrag(unlockObjects);
      // Operate buttons are rebuilt only on a reset refresh. Live drags and operate clicks refresh
      // with false, so the existing buttons keep their selected state and child popups.
      if(isReset)
      InitOperator(unlockObjects);
      ArrangeOperate(PlugFactory.GetBounds(unlockObjects));
      ShowEditorButton(unlockObjects);
      // Each object is linked back to this controller and told it is selected. ResetParam later
      // undoes both steps.
      unlockObjects.ForEach(item =>
      {
        item.Controller = this;
        item.Select();
      });
      ControllerObjectList=unlockObjects;
    }

    /// <summary>
    /// 操控控制器
    /// </summary>
    /// <param name="type">控制器类型</param>
    public void DoController(ControllerType type)
    {
      // Starts from None so the Controller case records its type only when something was actually
      // selected.
      ControllerType = ControllerType.None;
      switch (type)
      {
        case ControllerType.None:
        case ControllerType.Ready:
          ControllerType = type;
          ResetParam();
          ResetShow();
          break;
        case ControllerType.Controller:
          // Clears any region frame and repaints before hit-testing the stroke's points into the
          // selection.
          m_RegionRect = Rect.Empty;
          InvalidateVisual();
          SelectObject();
          if (ControllerObjectList.Count > 0)
          {
            RefreshController();
            ControllerType = type;
          }
         
          break;
        case ControllerType.Region:
          break;
      }
    }

    internal void SelectObject()
    {
      // Only strokes of at most two stylus points are treated as taps. Each point picks the top
      // object returned by GetTopObjectByPoint with the argument 18, and objects already in the
      // selection are not added again.
      if (m_InkPanel.StylusPoints.Count <= 2)
      {
        foreach (var point in m_InkPanel.StylusPoints)
        {
          var obj = PlugFactory.GetTopObjectByPoint(m_InkPanel.CurrentPage.ObjectList, point.ToPoint(), 18);
          if (obj == null) continue;
          if (!ControllerObjectList.Contains(obj))
          {
            ControllerObjectList.Add(obj);
          }
        }
      }
    }

    /// <summary>
    /// 全选对象
    /// </summary>
    public void SelectAll()
    {
      // Deselects and clears first, then loads every page object and refreshes. The refresh keeps
      // only those objects that are unlocked, or keeps all of them if all are locked.
      ResetParam();
      ControllerObjectList.AddRange(m_InkPanel.CurrentPage.ObjectList);
      RefreshController();
    }

    /// <summary>
    /// 删除对象
    /// </summary>
    public void Delete()
    {
      var objects=new List<IObject>();
      objects.AddRange(ControllerObjectList);
      // The page receives a copy, so its removal works on a list separate from
      // ControllerObjectList, which other code clears and replaces.
      m_InkPanel.CurrentPage.RemoveRange(objects);
    }


    /// <summary>
    /// 显示控制器效果
    /// </summary>
    public void ShowController()
    {
      // Changes only opacity. The children keep their layout, so showing the controller again
      // needs no re-arrange.
      Opacity = 1;
    }

    /// <summary>
    /// 隐藏控制器效果
    /// </summary>
    public void HideController()
    {
      Opacity = 0;
    }
    #endregion

    #region RenderRegion

    /// <summary>
    /// 区域范围
    /// </summary>
    private Rect m_RegionRect= Rect.Empty;

    /// <summary>
    /// Draws m_RegionRect as a translucent filled frame. ResetParam and the Controller case set it
    /// to Rect.Empty.
    /// </summary>
    protected override void OnRender(DrawingContext drawingContext)
    {
      var brush = new SolidColorBrush(Color.FromArgb((byte) 20, 0, 0, 0));
      var pen = new Pen(new SolidColorBrush(Color.FromArgb((byte) 255, (byte) 0, (byte) 0, (byte) 255)), 1);
      drawingContext.DrawRectangle(brush,pen,m_RegionRect);
    }
    #endregion

    #region Adorner

    protected override int VisualChildrenCount
    {
      // Children are numbered drag first, then editor, then operate. With 11 drag children, 2
      // editor children and 1 operate child, the count is 14.
      get { return m_DragChildren.Count+m_EditorChildren.Count+m_OperateChildren.Count; }
    }

    protected override Visual GetVisualChild(int index)
    {
      // Maps the combined index back into its collection. With counts 11, 2 and 1, index 12 gives
      // editor child 1 and index 13 gives operate child 0.
      if (index < m_DragChildren.Count) return m_DragChildren[index];
      if (index < m_DragChildren.Count + m_EditorChildren.Count) return m_EditorChildren[index - m_DragChildren.Count];
      if (index < VisualChildrenCount)
        return m_OperateChildren[index - m_DragChildren.Count - m_EditorChildren.Count];
      return base.GetVisualChild(index);
    }

    #endregion

    #region InitThumb

    /// <summary>
    /// Order of adding sets z-order, so the full-frame selection thumb goes first and the handles
    /// added later sit above it.
    /// </summary>
    private void InitDragThumb()
    {
      _mSelectionThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "SelectThumb", Cursors.SizeAll);
      // A background with an alpha of 1 keeps the frame practically invisible but still
      // hit-testable, which a null background would not be.
      _mSelectionThumb.Background= new SolidColorBrush(Color.FromArgb((byte)1,(byte)255,(byte)255,(byte)255));
      m_DragChildren.Add(_mSelectionThumb);
      _mDragLeftThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "RectangleThumb", Cursors.SizeWE);
      m_DragChildren.Add(_mDragLeftThumb);
      _mDragTopLeftThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "CircleThumb", Cursors.SizeNWSE);
      m_DragChildren.Add(_mDragTopLeftThumb);
      _mDragTopThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "RectangleThumb", Cursors.SizeNS);
      m_DragChildren.Add(_mDragTopThumb);
      _mTopRightButton = CreateButton("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "DeleteButton", Cursors.Hand);
      // The delete button is 20x20, overriding the 10x10 that CreateButton sets.
      _mTopRightButton.Width = 20;
      _mTopRightButton.Height = 20;
      m_DragChildren.Add(_mTopRightButton);
      _mDragRightThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "RectangleThumb", Cursors.SizeWE);
      m_DragChildren.Add(_mDragRightThumb);
      _mDragBottomRightThumb=CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "CircleThumb", Cursors.SizeNWSE);
      m_DragChildren.Add(_mDragBottomRightThumb);
      _mDragBottomThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "RectangleThumb", Cursors.SizeNS);
      m_DragChildren.Add(_mDragBottomThumb);
      _mDragBottomLeftThumb=CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "CircleThumb", Cursors.SizeNESW);
      m_DragChildren.Add(_mDragBottomLeftThumb);
      //旋转手柄
       _mDragRotateThumb = CreateThumb("pack://application:,,,/GalvaTor;component/Common/UI/Styles/BlackboardStyle.xaml", "CircleThumb", Cursors.Arrow);
      _mDragRotateThumb.Background= new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8BE73D")); 
      m_DragChildren.Add(_mDragRotateThumb);
      //移动框体
      _mDragButton = new CustomImgThumb()
      {
        ImagePath = @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\move.png",
        Cursor = Cursors.SizeAll,Width = 30,Height = 30,Background = new SolidColorBrush(Color.FromArgb(1,255,255,255))
    };
      // Separate handlers move every selected object directly and push one move command at the
      // end.
      _mDragButton.DragStarted += Drag_DragStarted;
      _mDragButton.DragDelta += Drag_DragDelta;
      _mDragButton.DragCompleted += Drag_DragCompleted;
      m_DragChildren.Add(_mDragButton);
    }
    private Thumb CreateThumb(string uri, string key, Cursor cursor)
    {
      // A ResourceDictionary is loaded from the URI on each call, and the style is looked up by
      // key.
      var resDictionary = new ResourceDictionary()
      {
        Source = new Uri(uri)
      };
      var thumb = new Thumb()
      {
        Width = 10,
        Height = 10,
        Style = (Style)resDictionary[key],
      };
      // Every handle shares these handlers. The sender tells each operation method whether it
      // should act.
      thumb.DragStarted += Thumb_DragStarted;
      thumb.DragDelta += Thumb_DragDelta;
      thumb.DragCompleted += Thumb_DragCompleted;
      thumb.Cursor = cursor;
      return thumb;
    }

    private Button CreateButton(string uri, string key, Cursor cursor)
    {
      var resDictionary = new ResourceDictionary()
      {
        Source = new Uri(uri)
      };
      var button = new Button()
      {
        Width = 10,
        Height = 10,
        Style = (Style)resDictionary[key]
      };
      // Clicking deletes the selection through Delete.
      button.Click += Button_Click;
      button.Cursor = cursor;
      return button;
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      Delete();
    }

    private CustomImgThumb CreateCustomImgThumb(string imgPath, Cursor cursor)
    {
      // Builds a 30x30 image thumb wired to the same shared Thumb_ handlers as CreateThumb.
      var thumb = new CustomImgThumb() { Width = 30, Height = 30,};
      thumb.DragStarted += Thumb_DragStarted;
      thumb.DragDelta += Thumb_DragDelta;
      thumb.DragCompleted += Thumb_DragCompleted;
      thumb.ImagePath = imgPath;
      thumb.Cursor = cursor;
      return thumb;
    }
    #endregion

    #region Thumb_Anchor

    private void ShowSelectionThumb(Rect rect)
    {
      // Empty or all-zero bounds collapse the thumb to a zero rectangle, which hides it. Every
      // Show* placement method below starts with the same check.
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mSelectionThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // The frame is sized and arranged to exactly the selection bounds.
      _mSelectionThumb.Width = rect.Width;
      _mSelectionThumb.Height = rect.Height;
      _mSelectionThumb.Arrange(rect);
    }
    private void ShowDragLeftThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragLeftThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // An edge handle is hidden only when the bounds are smaller than the handle in both width
      // and height.
      if (rect.Width < _mDragLeftThumb.Width && rect.Height < _mDragLeftThumb.Height)
      {
        _mDragLeftThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Centred on the left edge: X - 5 and Y + H/2 - 5 for a 10x10 handle. Bounds (100,50,200,80)
      // put it at (95,85).
      rect = new Rect(rect.X - 0.5 * _mDragLeftThumb.Width, rect.BottomLeft.Y - 0.5 * (rect.Height + _mDragLeftThumb.Height), _mDragLeftThumb.Width, _mDragLeftThumb.Height);
      _mDragLeftThumb.Arrange(rect);
    }
    private void ShowDragTopLeftThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragTopLeftThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Centred on the top-left corner. Bounds (100,50,200,80) put it at (95,45).
      rect = new Rect(rect.X - 0.5 * _mDragTopLeftThumb.Width, rect.Y - 0.5 * _mDragTopLeftThumb.Height, _mDragTopLeftThumb.Width, _mDragTopLeftThumb.Height);
      _mDragTopLeftThumb.Arrange(rect);
     }

    private void ShowDragTopThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragTopThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      if (rect.Width < _mDragTopThumb.Width && rect.Height < _mDragTopThumb.Height)
      {
        _mDragTopThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Centred on the top edge. Bounds (100,50,200,80) give (100+95, 50-5) = (195,45).
      rect = new Rect(rect.X + 0.5 * (rect.Width - _mDragTopThumb.Width), rect.Y - 0.5 * _mDragTopThumb.Height, _mDragTopThumb.Width, _mDragTopThumb.Height);
      _mDragTopThumb.Arrange(rect);
    }

    private void ShowDragTopRightThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mTopRightButton.Arrange(new Rect(0, 0, 0, 0));
        return;
      }

      // The 20x20 delete button is centred on the top-right corner. Bounds (100,50,200,80) put it
      // at (290,40).
      rect = new Rect(rect.TopRight.X - 0.5 * _mTopRightButton.Width, rect.TopRight.Y - 0.5 * _mTopRightButton.Height, _mTopRightButton.Width, _mTopRightButton.Height);
      _mTopRightButton.Arrange(rect);

    }
    private void ShowDragRightThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragRightThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      if (rect.Width < _mDragRightThumb.Width && rect.Height < _mDragRightThumb.Height)
      {
        _mDragRightThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Mirrors the left handle on the right edge. Bounds (100,50,200,80) put it at (295,85).
      rect = new Rect(rect.TopRight.X - 0.5 * _mDragRightThumb.Width, rect.BottomLeft.Y - 0.5 * (rect.Height + _mDragRightThumb.Height), _mDragRightThumb.Width, _mDragRightThumb.Height);
      _mDragRightThumb.Arrange(rect);
    }
    private void ShowDragBottomRightThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragBottomRightThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Centred on the bottom-right corner. Bounds (100,50,200,80) put it at (295,125).
      rect = new Rect(rect.BottomRight.X - 0.5 * _mDragBottomRightThumb.Width, rect.BottomRight.Y - 0.5 * _mDragBottomRightThumb.Height, _mDragBottomRightThumb.Width, _mDragBottomRightThumb.Height);
      _mDragBottomRightThumb.Arrange(rect);
    }
    private void ShowDragBottomThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragBottomThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      if (rect.Width < _mDragBottomThumb.Width && rect.Height < _mDragBottomThumb.Height)
      {
        _mDragBottomThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Centred on the bottom edge. Bounds (100,50,200,80) put it at (195,125).
      rect = new Rect(rect.X + 0.5 * (rect.Width - _mDragBottomThumb.Width), rect.BottomLeft.Y - 0.5 * _mDragBottomThumb.Height, _mDragBottomThumb.Width, _mDragBottomThumb.Height);
      _mDragBottomThumb.Arrange(rect);
    }
    private void ShowDragBottomLeftThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragBottomLeftThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Centred on the bottom-left corner. Bounds (100,50,200,80) put it at (95,125).
      rect = new Rect(rect.BottomLeft.X - 0.5 * _mDragBottomLeftThumb.Width, rect.BottomLeft.Y - 0.5 * _mDragBottomLeftThumb.Height, _mDragBottomLeftThumb.Width, _mDragBottomLeftThumb.Height);
      _mDragBottomLeftThumb.Arrange(rect);
    }

    private void ShowDragRotateThumb(Rect rect)
    {
      if (rect.IsEmpty || rect == new Rect(0, 0, 0, 0))
      {
        _mDragRotateThumb.Arrange(new Rect(0, 0, 0, 0));
        return;
      }
      // Placed like the top handle but raised a further 20. Bounds (100,50,200,80) put it at
      // (195,25).
      rect = new Rect(rect.X + 0.5 * (rect.Width - _mDragRotateThumb.Width), rect.Y - 0.5 * _mDragRotateThumb.Height-20, _mDragRotateThumb.Width, _mDragRotateThumb.Height);
      _mDragRotateThumb.Arrange(rect);
    }


    private void ShowDragThumb(Rect rect)
    {
      if(rect.IsEmpty||rect==new Rect(0,0,0,0))
      {
        _mDragButton.Arrange(new Rect(0,0,0,0));
        return;
      }
      // Centred horizontally above the frame and rounded to whole pixels. With bounds
      // (100,50,200,80), a 30-high button and a 10-high top handle, it lands at (185, 50-30-10-9 =
      // 1).
      rect=new Rect((int)(rect.X+rect.Width/2-_mDragButton.Width/2),(int)(rect.Y-_mDragButton.Height-_mDragTopThumb.Height-9),_mDragButton.Width,_mDragButton.Height);
      _mDragButton.Arrange(rect);
    }
    
    #endregion

    #region ShowDrag

    private void ShowDrag(List<IObject> objects)
    {
      // Each capability is the AND of all selected objects' Draggable flags, so one object lacking
      // a capability removes that handle for the whole selection.
      var rect = PlugFactory.GetBounds(objects);
      var canRotate = true;
      var canScaleLeft = true;
      var canScaleTop = true;
      var canScaleRight = true;
      var canScaleBottom = true;
      var canScale = true;
      foreach (var obj in objects)
      {
        if (!obj.Draggable.CanRotate) canRotate = obj.Draggable.CanRotate;
        if (!obj.Draggable.CanScaleLeft) canScaleLeft = obj.Draggable.CanScaleLeft;
        if (!obj.Draggable.CanScaleTop) canScaleTop = obj.Draggable.CanScaleTop;
        if (!obj.Draggable.CanScaleRight) canScaleRight = obj.Draggable.CanScaleRight;
        if (!obj.Draggable.CanScaleBottom) canScaleBottom = obj.Draggable.CanScaleBottom;
        if (!obj.Draggable.CanScale) canScale = obj.Draggable.CanScale;
      }
      // If any object cannot scale, only the move button is placed. The frame and the other
      // handles are not arranged here, so after a reset refresh they remain collapsed.
      if(!canScale)
      {
        ShowDragThumb(rect);
        return;
      }
      ShowSelectionThumb(rect);
      // Side and rotate handles depend on their flags, while the four corner controls are placed
      // whenever scaling is allowed.
      if(canRotate) ShowDragRotateThumb(rect);
      if(canScaleLeft) ShowDragLeftThumb(rect);
      if(canScaleTop) ShowDragTopThumb(rect);
      if(canScaleRight) ShowDragRightThumb(rect);
      if(canScaleBottom) ShowDragBottomThumb(rect);
       ShowDragTopLeftThumb(rect);
      ShowDragTopRightThumb(rect);
      ShowDragBottomRightThumb(rect);
      ShowDragBottomLeftThumb(rect);
    }

    #endregion

    #region ThumbDragEvent

    private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
    {
      //控制器
      var vector = Mouse.GetPosition(this);
      m_StartPoint = vector;
      m_LastPoint = vector;
      var rect = PlugFactory.GetBounds(ControllerObjectList);
      // The pivot is the centre of the current selection bounds.
      m_CenterPoint = new Point(rect.X + rect.Width/2, rect.Y + rect.Height/2);
      foreach (var obj in ControllerObjectList)
      {
        if (obj.Visual is UIElement)
        {
          var point = m_InkPanel.TranslatePoint(m_CenterPoint, (UIElement)obj.Visual);
          // Stores each object's centre as a fraction of its own bounds. If the centre translates
          // to (50,25) in an object 100x50, the stored value is (0.5,0.5).
          obj.Draggable.CenterPoint = new Point(point.X / obj.GetBounds().Width, point.Y / obj.GetBounds().Height);
        }
      }
      m_IsGeometricScale = ControllerObjectList.TrueForAll(item => item.Draggable.CanGeometricScale);
      // The controller is hidden while rotating and shown again in Thumb_DragCompleted.
      if (sender == _mDragRotateThumb) HideController();
    }

    private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
      var thumb = sender as Thumb;
      var newPoint = Mouse.GetPosition(this);
      // The step since the last delta, so every step applies only the newest movement.
      var translateVector = newPoint - m_LastPoint;
     //计算偏差量
      double offX = translateVector.X;
      double offY = translateVector.Y;
      double angle = DataConverter.GetAngle(m_LastPoint, newPoint, m_CenterPoint);
      // Every operation is called, but each returns unless the thumb is its own, so exactly one of
      // them acts for any handle.
      Drag(thumb, ControllerObjectList, translateVector, false);
      Rotate(thumb,ControllerObjectList,angle,m_CenterPoint,false);
      ScaleLeft(thumb, ControllerObjectList, offX,false);
      ScaleRight(thumb, ControllerObjectList, offX, false);
      ScaleTop(thumb, ControllerObjectList, offY, false);
      ScaleBottom(thumb, ControllerObjectList, offY, false);
      ScaleTopLeft(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, false);
      ScaleTopRight(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, false);
      ScaleBottomLeft(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, false);
      ScaleBottomRight(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, false);
      m_LastPoint = newPoint;
      // Refreshing without reset re-places the handles around the changed bounds but keeps the
      // selection and the operate buttons.
      RefreshController(false);
    }

    private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      var thumb = sender as Thumb;
      var newPoint = Mouse.GetPosition(this);
      // The total since drag start. The completion calls use it to push one command for the whole
      // gesture rather than one per step.
      var translateVector = newPoint - m_StartPoint;
      // 计算偏移量
      double offX = translateVector.X;
      double offY = translateVector.Y;
      double angle = DataConverter.GetAngle(m_StartPoint, newPoint, m_CenterPoint);
      Drag(thumb, ControllerObjectList, translateVector, true);
      Rotate(thumb, ControllerObjectList, angle, m_CenterPoint, true);
      ScaleLeft(thumb, ControllerObjectList, offX, true);
      ScaleRight(thumb, ControllerObjectList, offX, true);
      ScaleTop(thumb, ControllerObjectList, offY, true);
      ScaleBottom(thumb, ControllerObjectList, offY, true);
      ScaleTopLeft(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, true);
      ScaleTopRight(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, true);
      ScaleBottomLeft(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, true);
      ScaleBottomRight(thumb, ControllerObjectList, translateVector, m_IsGeometricScale, true);
      m_LastPoint = newPoint;
      if (sender == _mDragRotateThumb) ShowController();
      RefreshController(false);
      // Clearing these fields ends the gesture. A null m_TempCopyObjList lets the next clone drag
      // create new copies.
      m_StartPoint = new Point();
      m_LastPoint = new Point();
      m_CenterPoint = new Point();
      m_IsGeometricScale = false;
      m_TempCopyObjList = null;
    }

    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象列表</param>
    /// <param name="vector">偏移量</param>
    /// <param name="isComplete">指示操作是否完成</param>
    public void Drag(Thumb thumb, List<IObject> objects, Vector vector, bool isComplete)
    {
      // Acts only for the frame thumb. The other guards stop an all-locked selection, an empty
      // list or a zero vector.
      if (thumb != _mSelectionThumb) return;
      if (objects.TrueForAll(item => item.Editable.IsLock)) return;
      if (objects == null || objects.Count == 0) return;
      if (vector.X == 0 && vector.Y == 0) return;
      //操作结束，提交命令
      if (isComplete)
      {
        // On completion, one move command is pushed with the total vector. If a clone drag took
        // place, the original objects become the selection again.
        CommandManager.Instance.Push(new ObjectMoveCommand(objects, vector));
        if(m_CopyButton.IsSelected&&m_TempCopyObjList!=null)
        {
          ControllerObjectList.Clear();
          ControllerObjectList.AddRange(m_TempCopyObjList);
        } 
        return;
      }
      foreach (var obj in objects)
      {
        //判断克隆
        if (m_CopyButton.IsSelected)
        {
          // On the first live step with the clone button selected, the selection is stashed and
          // cleared. Copies of the objects that allow copying are added to the page and moved by
          // this step, and the loop breaks so the originals do not move.
          if (m_TempCopyObjList == null)
          {
            m_TempCopyObjList = new List<IObject>();
            m_TempCopyObjList.AddRange(ControllerObjectList);
            ControllerObjectList.Clear();
            var tempList = new List<IObject>();
            foreach (var o in m_TempCopyObjList)
            {
              if (!o.Editable.CanCopy) continue;
              tempList.Add(PlugFactory.CloneObject(o));
            }
              
            m_InkPanel.CurrentPage.AddRange(tempList, true);
            tempList.ForEach(item => { item.Move(vector); });
            break;
          }
        }
        // Without cloning, each object moves by the step.
        obj.Move(vector);
      }
    }

    /// <summary>
    /// 旋转
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="angle">角度</param>
    /// <param name="centerPoint">中心点</param>
    /// <param name="isCompelete">指示操作是否完成</param>
    public void Rotate(Thumb thumb, List<IObject> objects, double angle, Point centerPoint, bool isCompelete)
    {
      if(thumb!=_mDragRotateThumb) return;
      if (objects == null || objects.Count == 0) return;
      // A zero angle, a centre of (0,0) (the value after reset) or a magnitude below 0.5/60 (about
      // 0.0083) does nothing.
      if (angle == 0) return;
      if (centerPoint == new Point()) return;
      if (Math.Abs(angle) < 0.5/60) return;
      if (isCompelete)
      {
        // On completion, one command is pushed with the total angle from start to end around the
        // captured centre.
        CommandManager.Instance.Push(new ObjectRotateCommand(objects,angle,centerPoint));
        return;
      }
      // Live steps rotate each object by the incremental angle around the same pivot.
      objects.ForEach(item => item.Rotate(angle, centerPoint));
    }

    /// <summary>
    /// 左边缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="offX">X方向上偏差量</param>
    /// <param name="isCompelete">指示操作是否完成</param>
    public void ScaleLeft(Thumb thumb,List<IObject> objects, double offX, bool isCompelete)
    {
      // The side-scale methods share one pattern: act only for their own thumb, skip an empty list
      // or a zero offset, push one command with the total offset on completion, and otherwise
      // apply the step offset to each object.
      if(thumb!=_mDragLeftThumb) return;
      if (objects == null || objects.Count == 0) return;
      if (offX == 0) return;
      if (isCompelete)
      {
        CommandManager.Instance.Push(new ObjectScaleLeftCommand(objects,offX));
        return;
      }
      objects.ForEach(item => item.ScaleLeft(offX));
    }

    /// <summary>
    /// 右边缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param> 
    /// <param name="objects">操作的对象集合</param>
    /// <param name="offX">X方向上偏差量</param>
    /// <param name="isCompelete">指示操作是否完成</param>
    public void ScaleRight(Thumb thumb, List<IObject> objects, double offX, bool isCompelete)
    {
      // Same pattern as ScaleLeft, using the right-edge handle and the X offset.
      if (thumb != _mDragRightThumb) return;
      if (objects == null || objects.Count == 0) return;
      if (offX == 0) return;
      if (isCompelete)
      {
        CommandManager.Instance.Push(new ObjectScaleRightCommand(objects, offX));
        return;
      }
      objects.ForEach(item => item.ScaleRight(offX));
    }

    /// <summary>
    /// 上边缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="offY">Y方向上偏差量</param>
    /// <param name="isCompelete">指示操作是否完成</param>
    public void ScaleTop(Thumb thumb, List<IObject> objects, double offY, bool isCompelete)
    {
      // Uses only the Y component of the movement, which the top-edge handle also drives.
      if (thumb != _mDragTopThumb) return;
      if (objects == null || objects.Count == 0) return;
      if (offY == 0) return;
      if (isCompelete)
      {
        CommandManager.Instance.Push(new ObjectScaleTopCommand(objects, offY));
        return;
      }
      objects.ForEach(item => item.ScaleTop(offY));
    }

    /// <summary>
    /// 下边缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="offY">Y方向上偏差量</param>
    /// <param name="isCompelete">指示操作是否完成</param>
    public void ScaleBottom(Thumb thumb, List<IObject> objects, double offY, bool isCompelete)
    {
      // Same pattern as ScaleTop, using the bottom-edge handle and the Y offset.
      if (thumb != _mDragBottomThumb) return;
      if (objects == null || objects.Count == 0) return;
      if (offY == 0) return;
      if (isCompelete)
      {
        CommandManager.Instance.Push(new ObjectScaleBottomCommand(objects, offY));
        return;
      }
      objects.ForEach(item => item.ScaleBottom(offY));
    }

    /// <summary>
    /// 左上缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="vector">偏差量</param>
    /// <param name="isGeometric">是否保持比例</param>
    /// <param name="isComplete">指示操作是否完成</param>
    public void ScaleTopLeft(Thumb thumb, List<IObject> objects, Vector vector,bool isGeometric,bool isComplete)
    {
      // Corner scaling passes the full vector and the geometric flag captured at drag start, so
      // the objects can keep their proportions when all of them allow it.
      if (thumb != _mDragTopLeftThumb) return;
      if (objects == null || objects.Count == 0) return;
      if (vector.X == 0 && vector.Y == 0) return;
      if (isComplete)
      {
        CommandManager.Instance.Push(new ObjectScaleTopLeftCommand(objects, vector, isGeometric));
        return;
      }
      objects.ForEach(item => item.ScaleTopLeft(vector, isGeometric));
    }

    /// <summary>
    /// 右上缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="vector">偏差量</param>
    /// <param name="isGeometric">是否保持比例</param>
    /// <param name="isComplete">指示操作是否完成</param>
    public void ScaleTopRight(Thumb thumb, List<IObject> objects, Vector vector,bool isGeometric,bool isComplete)
    {

    }

    /// <summary>
    /// 左下缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="vector">偏差量</param>
    /// <param name="isGeometric">是否保持比例</param>
    /// <param name="isComplete">指示操作是否完成</param>
    public void ScaleBottomLeft(Thumb thumb, List<IObject> objects, Vector vector,bool isGeometric,bool isComplete)
    {
      // Same corner pattern as ScaleTopLeft, for the bottom-left handle.
      if (thumb != _mDragBottomLeftThumb) return;
      if (objects == null || objects.Count == 0) return;
      if (vector.X == 0 && vector.Y == 0) return;
      if (isComplete)
      {
        CommandManager.Instance.Push(new ObjectScaleBottomLeftCommand(objects, vector, isGeometric));
        return;
      }
      objects.ForEach(item => item.ScaleBottomLeft(vector,isGeometric));
    }

    /// <summary>
    /// 右下缩放
    /// </summary>
    /// <param name="thumb">拖拽框体</param>
    /// <param name="objects">操作的对象集合</param>
    /// <param name="vector">偏差量</param>
    /// <param name="isGeometric">是否保持比例</param>
    /// <param name="isComplete">指示操作是否完成</param>
    public void ScaleBottomRight(Thumb thumb, List<IObject> objects, Vector vector, bool isGeometric, bool isComplete)
    {
      // Same corner pattern as ScaleTopLeft, for the bottom-right handle.
      if (thumb != _mDragBottomRightThumb) return;
      if (objects == null || objects.Count == 0) return;
      if (vector.X == 0 && vector.Y == 0) return;
      if (isComplete)
      {
        CommandManager.Instance.Push(new ObjectScaleBottomRightCommand(objects, vector, isGeometric));
        return;
      }
      objects.ForEach(item => item.ScaleBottomRight(vector, isGeometric));
    }
    #endregion

    #region ObjectDragEvent

    private void Drag_DragStarted(object sender, DragStartedEventArgs e)
    {
      // Closes the layer popup and turns clone mode off before the move begins.
      ResetShow();
      m_StartPoint = Mouse.GetPosition(this);
      m_LastPoint = Mouse.GetPosition(this);
    }

    private void Drag_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      // One move command with the total vector is pushed, and only if the pointer actually moved.
      var translateVector = Mouse.GetPosition(this) - m_StartPoint;
      if (translateVector.X != 0 || translateVector.Y != 0)
        CommandManager.Instance.Push(new ObjectMoveCommand(ControllerObjectList, translateVector));
      m_StartPoint = new Point();
      m_LastPoint = new Point();

    }

    private void Drag_DragDelta(object sender, DragDeltaEventArgs e)
    {
      var newPoint = Mouse.GetPosition(this);
      // Every selected object moves by the step since the last delta. After that, the handles are
      // re-placed without reset.
      foreach (var obj in ControllerObjectList)
        obj.Move(newPoint - m_LastPoint);
      m_LastPoint = newPoint;
      RefreshController(false);
    }
    #endregion

    #region EditorObject

    private void InitEditor()
    {
      // The editor bar holds the common buttons (layer, collect, lock) and the special buttons
      // (delete, and minimize when allowed).
      m_EditorControl=new EditorControl();
      m_EditorChildren.Add(m_EditorControl);
      
      m_LayerButton = CreateEditorButton(@"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\layer.png", "图层", 
        @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\layer-2.png");
      m_LayerButton.Click+= LayerEvent;
      // The popup's four handlers move the selection to top, bottom, up one or down one through
      // the panel.
      var layerControl=new LayerControl(TopLayerEvent,BottomLayerEvent,PreLayerEvent,NextLayerEvent);
      m_LayerButton.Child = layerControl;
      m_EditorControl.AddCommonButton(m_LayerButton);

      m_AddButton = CreateEditorButton(@"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\collection.png", "收藏",
        @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\collection-2.png");
      m_AddButton.Click+=AddEvent;
      m_EditorControl.AddCommonButton(m_AddButton);

      m_LockButton = CreateEditorButton(@"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\locking.png", "锁定", @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\locking.png");
      m_LockButton.Click+=LockEvent;
      m_EditorControl.AddCommonButton(m_LockButton);
      m_DeleteButton = CreateEditorButton(@"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\close.png", "关闭", 
        @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\close.png");
      m_DeleteButton.Click+=DeleteEvent;
      m_EditorControl.AddSpecialButton(m_DeleteButton);
      // Minimize is not added to the bar here. ShowEditorButton adds it or removes it for each
      // selection.
      m_MinimizeButton = CreateEditorButton(@"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\min.png", "最小化", "pack://application:,,,/GalvaTor;component\\Common\\PagePlug\\Image\\min.png");
      m_MinimizeButton.Click+=MinimizeEvent;
      m_UnlockButton = CreateEditorButton(@"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\unlock.png", "解锁",
        @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\unlock.png");
      m_UnlockButton.Click+=UnlockEvent;
      // The unlock button is a direct editor child outside the bar. It is placed only by
      // ShowLockButton and collapsed by ResetParam.
      m_EditorChildren.Add(m_UnlockButton);
    }

    private void ShowLockButton(List<IObject> objects)
    {
      var rect = PlugFactory.GetBounds(objects);
      // Placed 30 right of the bounds and 22 above them. Bounds (100,50,200,80) put it at
      // (330,28).
      var tempY = (int)rect.Top - 30+8;
      var tempX = (int)(rect.Right + 30);
      var _unlockRect = new Rect(0, 0, 0, 0);
      if (!rect.IsEmpty)
        _unlockRect = new Rect(new Point(tempX, tempY), new Size(m_UnlockButton.Width, m_UnlockButton.Height));
      m_UnlockButton.Arrange(_unlockRect);
      ShowSelectionThumb(rect);
      // Keeps the frame hit-testable so the locked group can still be clicked while only the
      // unlock button shows.
      _mSelectionThumb.IsHitTestVisible = true;
    }
    private void ShowEditorButton(List<IObject> objects)
    {
      var rect = PlugFactory.GetBounds(objects);
      // Minimize is offered only if every selected object allows it.
      bool canMinmize = true;
      foreach (var obj in objects)
      {
        if (!obj.Editable.CanMinimize)
        {
          canMinmize = false;
          break;
        }
      }
      var space = 10;
      var tempY = (int) rect.Top - 30;
      // The bar goes 40 right of and 30 above the bounds. Bounds (100,50,200,80) put it at
      // (340,20).
      var tempX = (int) (rect.Right + 30 + space);
      if(canMinmize) m_EditorControl.AddSpecialButton(m_MinimizeButton);
      else m_EditorControl.RemoveSpecialButton(m_MinimizeButton);
      m_EditorControl.Arrange(new Rect(new Point(tempX, tempY), new Size(m_EditorControl.Width, m_EditorControl.Height)));
    }

    /// <summary>
    /// 删除图形事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="args">事件参数</param>
    private void DeleteEvent(object sender,RoutedEventArgs args)
    {
      Delete();
    }

    /// <summary>
    /// 锁定图形事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="args">事件参数</param>
    private void LockEvent(object sender,RoutedEventArgs args)
    {
      // Sets the lock flags directly and records a command. The refresh then finds only locked
      // objects and switches to the unlock view.
      ControllerObjectList.ForEach(item=>item.Editable.IsLock=true);
      CommandManager.Instance.Push(new ObjectLockCommand(ControllerObjectList,true));
      RefreshController();
    }

    private void AddEvent(object sender, RoutedEventArgs args)
    {
    }

    /// <summary>
    /// 图形解锁事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="args">事件参数</param>
    private void UnlockEvent(object sender,RoutedEventArgs args)
    {
      // Clears the lock flags and records a command. The refresh then shows full handles again.
      ControllerObjectList.ForEach(item => item.Editable.IsLock = false);
      CommandManager.Instance.Push(new ObjectLockCommand(ControllerObjectList, false));
      RefreshController();
    }

    /// <summary>
    /// 图形最小化事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="args">事件参数</param>
    private void MinimizeEvent(object sender,RoutedEventArgs args)
    {
      // Each object becomes a thumbnail and is hidden. The selection is emptied before the
      // refresh, so no handles remain.
      foreach (var obj in ControllerObjectList)
      {
        CreateMinimizeThumb(obj);
      }
      ControllerObjectList.Clear();
      RefreshController();
      m_InkPanel.CurrentPage.InvalidateMeasure();
    }
    /// <summary>
    /// 创建最小化缩略图
    /// </summary>
    internal void CreateMinimizeThumb(IObject @object)
    {
      // The snapshot is cropped to this object's bounds and stretched into a 100x100 thumbnail.
      var imgSource = GetObjectsBitMap(new List<IObject>() {@object});
      var thumb = new CustomImgThumb();
      thumb.Width = 100;
      thumb.Height = 100;
      thumb.BitmapSource = imgSource;
      thumb.Stretch = Stretch.Fill;
      thumb.BorderBrush = Brushes.White;
      thumb.BorderThickness = new Thickness(1);
      thumb.Padding = new Thickness(0);
      thumb.Effect = new DropShadowEffect() {Color = Colors.Black, ShadowDepth = 0, BlurRadius = 0, Direction = 0};
      // The thumbnail carries its object, so a click on it can restore that object.
      thumb.Tag = @object;
      thumb.DragStarted += DragThumb_DragStarted;
      thumb.DragDelta += DragThumb_DragDelta;
      thumb.DragCompleted += DragThumb_DragCompleted;
      m_InkPanel.MinimiziVisual.Add(thumb);
      @object.Hide();
      // Raises the object's minimize event after the object has been hidden.
      EventPool.Instance.DoEvent(ObjectMinimizeEventArgs.EVENT_ID, this, new ObjectMinimizeEventArgs(@object));
    }

    private void DragThumb_DragStarted(object sender, DragStartedEventArgs e)
    {
      var thumb = sender as CustomImgThumb;
      // Ignores thumbs that are not in the panel's minimized collection.
      if(!m_InkPanel.MinimiziVisual.Contains(thumb)) return;
      m_MinimizePoint = Mouse.GetPosition(m_InkPanel);
      m_TopLeft = DataConverter.GetEleRectToParent((CustomImgThumb) sender, m_InkPanel).TopLeft;
    }
    private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
      var thumb = sender as CustomImgThumb;
      var vector = Mouse.GetPosition(m_InkPanel) - m_MinimizePoint;
      var matrix = Matrix.Identity;
      matrix.Translate(vector.X, vector.Y);
      // Drag feedback uses only a render transform, so layout does not change until the drag
      // completes.
      thumb.RenderTransform = new MatrixTransform(matrix);
    }

    private void DragThumb_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      var thumb=sender as CustomImgThumb;
      //抬起时小于3像素则默认为点击
      bool isClick = true;
      // A change under 3 pixels on both axes counts as a click. A change of (2,-1) restores the
      // object, while (5,0) moves the thumbnail.
      if (Math.Abs(e.HorizontalChange) >= 3 || Math.Abs(e.VerticalChange) >= 3) isClick = false;
      if (isClick)
      {
        var obj=thumb.Tag as IObject;
        // On a click, the object is shown again, becomes the only selection, and its thumbnail is
        // removed.
        obj.Show();
        ControllerObjectList.Clear();
        ControllerObjectList.Add(obj);
        RefreshController();
        m_InkPanel.MinimiziVisual.Remove(thumb);
      }
      else
      {
        // The transform is dropped and the offset is committed to Top and Left. MinValue marks the
        // drag state as unset, and the page is re-measured to lay out the new position.
        thumb.RenderTransform = Transform.Identity;
        thumb.Top = m_TopLeft.Y + e.VerticalChange;
        thumb.Left = m_TopLeft.X + e.HorizontalChange;
        m_MinimizePoint=new Point(double.MinValue,double.MinValue);
        m_TopLeft = new Point(double.MinValue, double.MinValue);
        m_InkPanel.CurrentPage.InvalidateMeasure();
      }
    
    }

    private void LayerEvent(object sender,RoutedEventArgs args)
    {
      // Toggles the layer popup: the first click selects the button and opens its child to the
      // side, the second click closes it through ResetShow.
      if (!m_LayerButton.IsSelected)
      {
        m_LayerButton.Select(Brushes.White,
          new SolidColorBrush(Color.FromArgb(255, 70, 170, 82)),
          @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\layer-2.png");
        m_LayerButton.ShowChild(ShowDirection.LeftRight, new Thickness(10, 0,0, 0));
      }
      else
      {
        ResetShow();
      }
    }
    private void TopLayerEvent(object sender,RoutedEventArgs args)
    {
      m_InkPanel.MoveTop(ControllerObjectList);
    }

    private void BottomLayerEvent(object sender, RoutedEventArgs args)
    {
      m_InkPanel.MoveBottom(ControllerObjectList);
    }

    private void PreLayerEvent(object sender, RoutedEventArgs args)
    {
      m_InkPanel.MoveUp(ControllerObjectList);
    }

    private void NextLayerEvent(object sender, RoutedEventArgs args)
    {
      m_InkPanel.MoveDown(ControllerObjectList);
    }

    /// <summary>
    /// 重置状态值
    /// </summary>
    private void ResetParam()
    {
      // Unhooks and deselects every object before clearing, because the objects cannot be reached
      // once the list is empty.
      ControllerObjectList.ForEach(item =>
      {
        item.Controller = null;
        item.UnSelect();
      });
      ControllerObjectList.Clear();
      m_RegionRect = Rect.Empty;
      // Arranging into a zero rectangle is how every child is hidden in this class.
      foreach (var child in m_DragChildren)
        (child as FrameworkElement).Arrange(new Rect(0, 0, 0, 0));
      foreach (var child in m_EditorChildren)
        (child as FrameworkElement).Arrange(new Rect(0, 0, 0, 0));
      foreach (var buttonControl in m_OperateChildren)
        (buttonControl as FrameworkElement).Arrange(new Rect(0, 0, 0, 0));
      m_OperateControl.ClearButton();
    }

    public void CopyData()
    {
      // Does nothing with an empty selection. If none of the selected objects allows copying, an
      // empty list is still serialized.
      if (ControllerObjectList.Count <= 0) return;
      var objectJsonList = new List<string>();
      //获取控制器管理的图形，并添加到剪切板集合中
      foreach (var obj in ControllerObjectList)
      {
        if (obj.Editable.CanCopy)
          objectJsonList.Add(PlugFactory.ConvertIObjectToJson(obj));
      }
      var stream = new MemoryStream();
      var formatter = new BinaryFormatter();
      // The list of per-object JSON strings is binary-serialized into a memory stream and placed
      // on the clipboard in the Serializable format.
      formatter.Serialize(stream, objectJsonList);
      Clipboard.SetData(DataFormats.Serializable, stream);
      Clipboard.SetAudio(stream);
    }

    /// <summary>
    /// 添加资源库时保存图形图片
    /// </summary>
    private void SaveImgWhenAddResLib(string path)
    {
      // Writes the selection snapshot as a PNG. FileMode.Create replaces any existing file at the
      // path.
      var img = GetObjectsBitMap(ControllerObjectList);
      var encoder = new PngBitmapEncoder();
      encoder.Frames.Add(BitmapFrame.Create(img));
      using (var stream = new FileStream(path,FileMode.Create))
      { 
        encoder.Save(stream);
      }
      img = null;
    }

    /// <summary>
    /// 创建图片引用（保存为图片使用）
    /// </summary>
    /// <param name="objects">对象列表</param>
    /// <returns>图片资源</returns>
    private BitmapSource GetObjectsBitMap(List<IObject> objects)
    {
      try
      {
      
        var rect = PlugFactory.GetBounds(objects);
        var rect1 = new Int32Rect(0, 0, (int)m_InkPanel.Width, (int)m_InkPanel.Height);
        // Each object's visual is rendered into a bitmap the size of the panel at 96 dpi, so the
        // selection bounds must fall inside the panel for the crop to succeed.
        var bitmap = new RenderTargetBitmap(rect1.Width, rect1.Height, 96, 96, PixelFormats.Default);
        foreach (var obj in objects) bitmap.Render(obj.Visual);
        var cropRect = new Int32Rect((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        // Stride is the number of bytes per cropped row. At 32 bits per pixel, a 150-pixel-wide
        // crop gives 32*150/8 = 600 bytes.
        int stride = bitmap.Format.BitsPerPixel*cropRect.Width/8;
        byte[] pixels = new byte[cropRect.Height*stride];
        bitmap.CopyPixels(cropRect, pixels, stride, 0);
        return BitmapSource.Create(cropRect.Width, cropRect.Height, 96, 96, PixelFormats.Bgra32, null, pixels, stride);
      }
      catch (Exception e)
      {
        // Any failure is logged and then passed on to the caller.
        PageLogHelper.Instance.WriteLog(LogLevel.Error, "创建缩略图异常[GetObjectListBitMap]", e);
        throw e;
      }
    }


    private CustomImgTextButton CreateEditorButton(string imgPath, string text,string imgPath1)
    {
      
      // Every editor and operate button is 60x60. The third argument becomes the image shown while
      // the button is selected.
      var button = new CustomImgTextButton(ImgTextButtonType.Controller)
      {
        Background = Brushes.White,
        ImagePath = imgPath,
        Text = text,
        TextForeground = new SolidColorBrush(Color.FromArgb(255, 51, 51, 51)),
        TextMargin = new Thickness(0, -5, 0, 0),
        TextHeight = 24,
        Width = 60,
        Height = 60,
      };
      button.SelectParam.ImgPath = imgPath1;
      return button;
    }
    private void ResetShow()
    {
      // Closes the layer popup if it is open, and turns clone mode off. Leaving clone mode also
      // clears the clipboard that CopyEvent filled.
      if (m_LayerButton != null)
      {
        if (m_LayerButton.IsSelected)
        {
          m_LayerButton.UnSelect(new SolidColorBrush(Color.FromArgb(255, 51, 51, 51)), Brushes.White,
            @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\layer.png");
          m_LayerButton.HideChild();
        }
      }

      if (m_CopyButton != null)
      {
        if (m_CopyButton.IsSelected)
        {
          m_CopyButton.UnSelect(new SolidColorBrush(Color.FromArgb(255, 51, 51, 51)), Brushes.White,
            @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\clone.png");
          Clipboard.Clear();
        }
      }
    }
    #endregion

    #region OperateObject

    private void InitOperator()
    {
      // The clone button is created once here. InitOperator(objects) adds it back to the bar only
      // when every selected object allows copying.
      m_CopyButton = CreateEditorButton(
        @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\clone.png", 
        "克隆",@"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\clone-2.png");
      m_CopyButton.Click+=CopyEvent;
      m_OperateControl=new OperateControl();
      m_OperateChildren.Add(m_OperateControl);
    }

    private void InitOperator(List<IObject> objects)
    {
      bool canCopy;
      // Only operation groups shared across the selection come back, along with whether all
      // objects allow copying.
      var objectOperates = GetObjectOperate(objects, out canCopy);
      m_OperateControl.ClearButton();
      // One button per operation group, with the group in Tag for OperateEvent. A group whose
      // element type is concrete (such as ChangeColorControl) gets that element as the button's
      // child, working on the group's operations. The caller arranges the bar afterwards.
      foreach (var item in objectOperates)
      {
        var info = item.Value.First().Info;
        var button = CreateEditorButton(info.ImagePath, info.Name, info.ClickImagePath);
        button.Tag = item.Value;
        button.Click += OperateEvent;
        var elementType = item.Value.First().ElementType;
        if (elementType != null)
        {
          var element = (IObjectOperateElement)Activator.CreateInstance(elementType);
          element.ObjectOperates = item.Value;
          button.Child = element as FrameworkElement;
        }
        m_OperateControl.AddButton(button);
      }
      // The clone button goes last, after the operation buttons.
      if (canCopy) m_OperateControl.AddButton(m_CopyButton);
    }

    private void ArrangeOperate(Rect rect)
    {
      // If the selection is wider than the bar, the bar is left-aligned 30 left of the bounds.
      // Otherwise its right edge sits 30 right of the bounds. Bounds (100,50,200,80) with a
      // 150-wide bar give (70,170), and with a 250-wide bar the x is 330-250 = 80.
      if (rect.Width > m_OperateControl.Width)
      {
        var tempY = (int)(rect.Bottom + 30 + 10);
        var tempX = (int)rect.X - 30;
        m_OperateControl.Arrange(new Rect(new Point(tempX, tempY), new Size(m_OperateControl.Width, m_OperateControl.Height)));
      }
      else
      {
        var tempY = (int)(rect.Bottom + 30 + 10);
        var tempX = (int)rect.BottomRight.X + 30;
        m_OperateControl.Arrange(new Rect(new Point(tempX-m_OperateControl.Width, tempY), new Size(m_OperateControl.Width, m_OperateControl.Height)));
      }
    }

    private Dictionary<Type,List<IObjectOperate<IObjectOperateElement>>> GetObjectOperate(List<IObject> objects,out bool canCopy)
    {
      var objectOperates = new Dictionary<Type, List<IObjectOperate<IObjectOperateElement>>>();
      // canCopy stays true only while every object allows copying.
      canCopy = true;
      foreach (var obj in objects)
      {
        if (canCopy)
        {
          if (!obj.Editable.CanCopy) canCopy = false;
        }
        if (obj.CustomOperate == null) continue;
        if(obj.CustomOperate.Count==0)continue;
        foreach (var operate in obj.CustomOperate)
        {
          // Operations are grouped by their Info.TargetType, and each operation from each object
          // is added to its group.
          if (objectOperates.ContainsKey(operate.Info.TargetType))
          {
            objectOperates[operate.Info.TargetType].Add(operate);
          }
          else
          {
            objectOperates.Add(operate.Info.TargetType,new List<IObjectOperate<IObjectOperateElement>>(){operate});
          }
        }
      }
      var removeList = new List<Type>();
     //剔除应用面积小的构件操作
      foreach (var item in objectOperates)
      {
        // A group with fewer operations than there are selected objects is dropped. With 3 objects
        // and a group of 2, that operation is not offered.
        if (item.Value.Count < objects.Count) removeList.Add(item.Key);
      }
      removeList.ForEach(item => objectOperates.Remove(item));
      return objectOperates;
    }

    /// <summary>
    /// 构件额外操作事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="args">事件参数</param>
    private void OperateEvent(object sender,RoutedEventArgs args)
    {
      var button=sender as CustomImgTextButton;
      var operateList = button.Tag as List<IObjectOperate<IObjectOperateElement>>;
      //如果是点击式的构件
      if (operateList.First().IsClickSelect)
      {
        if (button.IsSelected)
        {
          //反操作
          operateList.ForEach(item=>item.UnOperate());
          button.UnSelect(new SolidColorBrush(Color.FromArgb(255, 51, 51, 51)), Brushes.White, operateList.First().Info.ImagePath);
          button.HideChild();
          if (button.Child == null)
            CommandManager.Instance.Push(new ObjectOperateCommand(ControllerObjectList, false,
              operateList.First().Info.TargetType));
        }
        else
        {
          //正向操作
          operateList.ForEach(item=>item.Operate());
          // Selecting first resets the other bar buttons, then applies the group, selects this
          // button and opens its child below it.
          m_OperateControl.Reset();
          button.Select(Brushes.White, new SolidColorBrush(Color.FromArgb(255, 70, 170, 82)), operateList.First().Info.ClickImagePath);
          button.ShowChild(ShowDirection.TopBottom, new Thickness(0, 10, 0, 0));
          //无子选项额外操作的构建执行命令
          if (button.Child == null)
          CommandManager.Instance.Push(new ObjectOperateCommand(ControllerObjectList, true,
            operateList.First().Info.TargetType));
        } 
      }
      //非点击式构件
      else
      {
        // Other operations just apply on every click, with no selected state and no command.
        operateList.ForEach(item => item.Operate());
      }
     // Refreshes without reset so the bar keeps this button's new state. Marking the event handled
     // stops it from reaching enclosing elements.
     RefreshController(false);
     args.Handled = true;
    }

    /// <summary>
    /// 克隆事件
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="args">事件参数</param>
    private void CopyEvent(object sender,RoutedEventArgs args)
    {
      // A second click turns clone mode off and clears the clipboard.
      if (m_CopyButton.IsSelected)
      {
        m_CopyButton.UnSelect(new SolidColorBrush(Color.FromArgb(255,51,51,51)),Brushes.White,
          @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\clone.png");
        Clipboard.Clear();
        return;
      }
      // Selecting puts the copyable objects on the clipboard and arms Drag to clone them on the
      // next frame drag.
      m_CopyButton.Select(Brushes.White, new SolidColorBrush(Color.FromArgb(255, 70, 170, 82)), @"pack://application:,,,/GalvaTor;component\Common\PagePlug\Image\clone-2.png");
      CopyData();
    }
    #endregion
  }
}
