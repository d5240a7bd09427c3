/*
 * Runs a random-pick window where the user chooses how many students or groups to draw. The draw
 * itself happens in a DisplaySelecting window, and the result is shown in a DisplayStudent window.
 * InitData must be called before the window loads, because Window_Loaded and every later handler
 * read the RandomDataManager it creates. SetUIStatus switches between the online, whole-class,
 * student and group views, and enables only as many count buttons as there are candidates. After
 * each draw, a completion callback merges the picked ids into a running history, reports the picks
 * to the web side and raises the matching picked-completed event.
 */
using GalvaTor.Common;
using GalvaTor.UserCtr;
using log4net;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GalvaTor.RandomSelection
{
	public partial class RandomSelection : Window
	{
		/// <summary>
		/// Ids picked in earlier draws, passed to DisplaySelecting as history. It may stay null
		/// until the first student draw completes, when the callback creates it.
		/// </summary>
		private List<string> _allPickedStudentList;
		private List<string> _allPickedGroupList;
		private StudentModeType _modeType;
		private DisplayStudent _displayStudent;
		private DisplaySelecting _displaySelecting;
		private RandomDataManager _dataManager;
		/// <summary>
		/// Set to true after a successful InitGroupUser call, so later group clicks and group draws
		/// skip fetching group data again.
		/// </summary>
		public bool IsInitGroupUser { get; set; }
		public delegate void DataPickedCompletedEventHandler(List<string> dataList);
		public event DataPickedCompletedEventHandler OnStudentDataPickedCompleted;
		public event DataPickedCompletedEventHandler OnGroupDataPickedCompleted;
		public delegate void LoadCompletedEventHandler();
		public event LoadCompletedEventHandler OnLoadCompleted;
		public RandomSelection(
			List<string> pickedStudentList = null,
			List<string> pickedGroupList = null)
		{
			this.InitializeComponent();
			_allPickedStudentList = pickedStudentList;
			_allPickedGroupList = pickedGroupList;
			this.IsInitGroupUser = false;
		}

		//初始化数据
		public bool InitData()
		{
			_dataManager = new RandomDataManager();
			return _dataManager.InitData();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Online mode is the default only when at least one student is online. A null or empty
			// online list falls back to whole-class mode.
			if (_dataManager.OnlineStudentList != null && _dataManager.OnlineStudentList.Count > 0)
			{
				SetUIStatus(StudentModeType.Online);
			}
			else
			{
				SetUIStatus(StudentModeType.All);
			}

			HttpHelper.Instance.SendStartupAppSuccess(ResourceType.RandomSelection);

			OnLoadCompleted?.Invoke();
		}

		private void SetUIStatus(StudentModeType type)
		{
			_modeType = type;
			switch (type)
			{
				case StudentModeType.Online:
				{
					btnSelectStudent.IsEnabled = false;
					btnSelectGroup.IsEnabled = true;
					StudentGrid.Visibility = Visibility.Visible;
					NoGroupGrid.Visibility = Visibility.Hidden;
					GroupGrid.Visibility = Visibility.Hidden;

					btnAll.IsSelected = false;
					btnOnline.IsSelected = true;

						// A null online list counts as zero candidates, so every count button is
						// disabled.
						if (_dataManager.OnlineStudentList == null)
						{
							InitStudentUI(0);
						}
						else
						{
							InitStudentUI(_dataManager.OnlineStudentList.Count);
						}
					break;
				}

				case StudentModeType.All:
				{
					StudentGrid.Visibility = Visibility.Visible;
					NoGroupGrid.Visibility = Visibility.Hidden;
					GroupGrid.Visibility = Visibility.Hidden;
					btnOnline.IsSelected = false;
					btnAll.IsSelected = true;
					InitStudentUI(_dataManager.AllStudentList.Count);
					break;
				}
				case StudentModeType.Student:
				{
					StudentGrid.Visibility = Visibility.Visible;
					NoGroupGrid.Visibility = Visibility.Hidden;
					GroupGrid.Visibility = Visibility.Hidden;
					break;
				}
				case StudentModeType.Group:
				{
					StudentGrid.Visibility = Visibility.Hidden;
					NoGroupGrid.Visibility = Visibility.Visible;
					GroupGrid.Visibility = Visibility.Hidden;

					// NoGroupGrid stays visible when GroupList is null or empty. The group buttons
					// are only set up when there is at least one group.
					if (_dataManager.GroupList != null)
					{
						if (_dataManager.GroupList.Count > 0)
						{
							NoGroupGrid.Visibility = Visibility.Hidden;
							GroupGrid.Visibility = Visibility.Visible;
							InitGroupUI(_dataManager.GroupList.Count);
						}
					}
					break;
				}
				default:
					break;
			}
		}

		/// <summary>
		/// Disables all six first-row and four second-row buttons, then re-enables the first num in
		/// reading order. For num 8, row one is fully enabled and row two gets two buttons. For 15,
		/// len caps at 4, so all ten are enabled. Zero or less leaves every button disabled.
		/// </summary>
		private void InitStudentUI(int num)//1-10
		{
			for (int i = 0; i < 6; i++)
			{
				StudentGrid_Row1.Children[i].IsEnabled = false;
			}

			for (int i = 0; i < 4; i++)
			{
				StudentGrid_Row2.Children[i].IsEnabled = false;
			}

			if (num <= 6)
			{
				for (int i = 0; i < num; i++)
				{
					StudentGrid_Row1.Children[i].IsEnabled = true;
				}
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					StudentGrid_Row1.Children[i].IsEnabled = true;
				}

				int len = num > 6 + 4 ? 4 : num - 6;
				for (int i = 0; i < len; i++)
				{
					StudentGrid_Row2.Children[i].IsEnabled = true;
				}
			}
		}

		/// <summary>
		/// Same enabling rule as InitStudentUI, applied to the group buttons, with an explicit
		/// guard for a count of zero or less.
		/// </summary>
		private void InitGroupUI(int num)
		{
			for (int i = 0; i < 6; i++)
			{
				GroupGrid_Row1.Children[i].IsEnabled = false;
			}

			for (int i = 0; i < 4; i++)
			{
				GroupGrid_Row2.Children[i].IsEnabled = false;
			}

			if (num > 0)
			{
				if (num <= 6)
				{
					for (int i = 0; i < num; i++)
					{
						GroupGrid_Row1.Children[i].IsEnabled = true;
					}
				}
				else
				{
					for (int i = 0; i < 6; i++)
					{
						GroupGrid_Row1.Children[i].IsEnabled = true;
					}

					int len = num > 6 + 4 ? 4 : num - 6;
					for (int i = 0; i < len; i++)
					{
						GroupGrid_Row2.Children[i].IsEnabled = true;
					}
				}
			}
		}

		private void OnSelectGroup(object sender, RoutedEventArgs e)
		{
			// The button's DisplayName carries the requested count, which SelectRandomResult
			// parses with Convert.ToInt32.
			PickButton btn = sender as PickButton;
			int type = (int)RandomSelectType.Group;
			SelectRandomResult(false, btn.DisplayName, type.ToString());
		}

		private void OnSelectStudent(object sender, RoutedEventArgs e)
		{
			PickButton btn = sender as PickButton;
			// Draws come from the online list only while online mode is active. Whole-class and
			// student modes draw from AllStudentList.
			bool isOnline = _modeType == StudentModeType.Online ? true : false;
			int type = (int)RandomSelectType.Student;
			SelectRandomResult(isOnline, btn.DisplayName, type.ToString());
		}

		public void SelectRandomResult(bool isOnline, string num, string type)
		{
			int selectNum = Convert.ToInt32(num);
			// The type arrives as the enum's numeric value in string form and is compared the same
			// way.
			if (type == ((int)RandomSelectType.Student).ToString())
			{
				List<StudentData> studentListInfo = isOnline == true ? _dataManager.OnlineStudentList : _dataManager.AllStudentList;
				// Clamps the request to the candidate count. For example, the 5 button with only 3
				// candidates draws 3.
				selectNum = selectNum > studentListInfo.Count ? studentListInfo.Count : selectNum;
				_displaySelecting = new DisplaySelecting(studentListInfo, _allPickedStudentList, selectNum, OnSelectStudentCompleted);
				_displaySelecting.Owner = this;
				_displaySelecting.Show();
			}
			else if (type == ((int)RandomSelectType.Group).ToString())
			{
				if (!IsInitGroupUser)
				{
					// Makes up to two attempts to fetch group data before giving up.
					for (int i = 0; i < 2; i++)
					{
						if (_dataManager.InitGroupUser())
						{
							IsInitGroupUser = true;
							break;
						}
					}

					if (!IsInitGroupUser)
					{
						MessageBox.Show("获取分组信息失败，请重试！", "", MessageBoxButton.OK);
						// Returning here skips Hide, so this window stays on screen after the
						// message.
						return;
					}
				}

				_displaySelecting = new DisplaySelecting(_dataManager.GroupList, _allPickedGroupList, selectNum, OnSelectGroupCompleted);
				_displaySelecting.Owner = this;
				_displaySelecting.Show();
			}

			// The window is hidden rather than closed, and it stays the Owner of the selecting and
			// result windows.
			Hide();
		}

		private void OnSelectStudentCompleted(object list)
		{
			List<StudentData> pickedList = list as List<StudentData>;
			if (_allPickedStudentList == null)
			{
				_allPickedStudentList = new List<string>();
			}

			pickedList.ForEach(
					x =>
					{
						// Only new ids are added, so the history holds no duplicates.
						if (!_allPickedStudentList.Contains(x.id))
						{
							_allPickedStudentList.Add(x.id);
						}
					}
				);

			// Once the history covers the whole class, a new cycle starts holding only this
			// round's picks. For example, in a class of 10 with 8 already picked, a draw of 3
			// adding 2 new ids reaches 10, so the history is reset to those 3 ids. The check uses
			// AllStudentList even when the draw came from the online list.
			if (_allPickedStudentList.Count >= _dataManager.AllStudentList.Count)
			{
				_allPickedStudentList = new List<string>();

				pickedList.ForEach(
					x =>
					{
						_allPickedStudentList.Add(x.id);
					}
				);
			}

			// The web side receives only this round's picks, while the event receives the full
			// history.
			_dataManager.SendRandomResultToWeb(RandomSelectType.Student, Utils.GetUidsFromDataList(pickedList));
			OnStudentDataPickedCompleted?.Invoke(_allPickedStudentList);
			_displayStudent = new DisplayStudent(pickedList);
			_displayStudent.Owner = this;
			_displayStudent.InitWindowUI();
			_displayStudent.Show();
		}

		private void OnSelectGroupCompleted(object list)
		{
			List<GroupData> pickedList = list as List<GroupData>;
			if (_allPickedGroupList == null)
			{
				_allPickedGroupList = new List<string>();
			}

			pickedList.ForEach(
					x =>
					{
						if (!_allPickedGroupList.Contains(x.id))
						{
							_allPickedGroupList.Add(x.id);
						}
					}
				);

			// Same cycle rule as for students, measured against the GroupList count.
			if (_allPickedGroupList.Count >= _dataManager.GroupList.Count)
			{
				_allPickedGroupList = new List<string>();

				pickedList.ForEach(
					x =>
					{
						_allPickedGroupList.Add(x.id);
					}
				);
			}

			_dataManager.SendRandomResultToWeb(RandomSelectType.Group, Utils.GetUidsFromDataList(pickedList));
			OnGroupDataPickedCompleted?.Invoke(_allPickedGroupList);
			// Group results are shown in the same DisplayStudent window type as student results.
			_displayStudent = new DisplayStudent(pickedList);
			_displayStudent.Owner = this;
			_displayStudent.InitWindowUI();
			_displayStudent.Show();
		}

		private void OnSelectWay(object sender, RoutedEventArgs e)
		{
			PickButton btn = sender as PickButton;
			// The mode is chosen by matching the button's label text exactly. Any other label
			// leaves the mode unchanged.
			if (btn.DisplayName == "全班")
			{
				SetUIStatus(StudentModeType.All);
			}
			else if (btn.DisplayName == "在线")
			{
				SetUIStatus(StudentModeType.Online);
			}
		}
		private void btnSelectStudent_Click(object sender, RoutedEventArgs e)
		{
			btnSelectStudent.IsEnabled = false;
			btnSelectGroup.IsEnabled = true;
			StudentGrid.Visibility = Visibility.Visible;
			GroupGrid.Visibility = Visibility.Hidden;

			// Student mode only changes grid visibility, so the count buttons stay as the previous
			// online or whole-class setup left them.
			SetUIStatus(StudentModeType.Student);
		}

		private void btnSelectGroup_Click(object sender, RoutedEventArgs e)
		{
			if (!IsInitGroupUser)
			{
				// Makes a single fetch attempt, unlike the two in SelectRandomResult. On failure,
				// the view and buttons are left unchanged.
				if (!_dataManager.InitGroupUser())
				{
					MessageBox.Show("获取分组信息失败，请重试！", "", MessageBoxButton.OK);
					return;
				}
				IsInitGroupUser = true;
			}

			btnSelectStudent.IsEnabled = true;
			btnSelectGroup.IsEnabled = false;
			StudentGrid.Visibility = Visibility.Hidden;
			GroupGrid.Visibility = Visibility.Visible;
			SetUIStatus(StudentModeType.Group);
		}

		public void CloseWindow()
		{
			// Reports shutdown first, then closes the selecting window if a draw ever opened one,
			// and finally closes this window.
			HttpHelper.Instance.SendShutdownAppSuccess(ResourceType.RandomSelection);

			_displaySelecting?.CloseWindow();
			Close();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			CloseWindow();
		}
	}
}
