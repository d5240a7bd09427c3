using System.Collections.Generic;
using System.Windows;
using GalvaTor.RandomSelection;

namespace GalvaTor.UserCtr
{
    /// <summary>
    /// The result of a random pick: a tile for each picked student or group. Closing it brings the
    /// pick window back.
    /// </summary>
    public partial class DisplayStudent : Window
    {
        private readonly object m_PickedList;

        public DisplayStudent(object pickedList)
        {
            InitializeComponent();
            m_PickedList = pickedList;
        }

        public void InitWindowUI()
        {
            PickedPanel.Children.Clear();
            foreach (var student in m_PickedList as List<StudentData> ?? new List<StudentData>())
            {
                var tile = new PickedStudentUserControl();
                tile.SetSourceData(student);
                PickedPanel.Children.Add(tile);
            }
            foreach (var group in m_PickedList as List<GroupData> ?? new List<GroupData>())
            {
                var tile = new PickedStudentUserControl();
                tile.SetSourceData(group);
                PickedPanel.Children.Add(tile);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            Owner?.Show();
        }
    }
}
