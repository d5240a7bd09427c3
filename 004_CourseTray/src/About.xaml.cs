/*
 * Shows the program version in the About window, whose icon is built from an embedded icon
 * resource. When the window loads, the compiled-in version string is used unless the setting file
 * under the application's config folder holds a non-blank version_name element. If that element is
 * present, its text replaces the default.
 */
using log4net;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml;

namespace CourseTray
{
    public partial class About : Window
    {
        /// <summary>
        /// Fallback version shown when the setting file is absent or unreadable, or when its
        /// version_name is missing or blank.
        /// </summary>
        public const string VersionName = "6.1.18.320";

        private string _versionName;

        public About()
        {
            InitializeComponent();
            this.Icon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(Properties.Resources.CourseTray.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            // The label is filled on Loaded, after InitializeComponent has created TbVersion.
            Loaded += About_Loaded;
        }

        private void About_Loaded(object sender, RoutedEventArgs e)
        {
            LoadVersion();
        }

        private void LoadVersion()
        {
            // Set the default first, so every early exit below still leaves a value to display.
            _versionName = VersionName;

            try
            {
                // The path is relative to the application base directory, not the current working
                // directory.
                string filename = AppDomain.CurrentDomain.BaseDirectory + "config\\udpcs_setting.xml";

                if (File.Exists(filename))
                {
                    XmlDocument udpXml = new XmlDocument();
                    udpXml.Load(filename);

                    // 找到根节点
                    foreach (XmlElement n in udpXml.DocumentElement.ChildNodes)
                    {
                        // Only the first version_name element is used, and the name is matched
                        // case-insensitively. Any exception while loading or walking the nodes is
                        // swallowed, and the constant is kept.
                        if ("version_name".Equals(n.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            if (string.IsNullOrWhiteSpace(n.InnerText))
                            {
                                break;
                            }

                            _versionName = n.InnerText;
                            break;
                        }
                    }
                }
            }
            catch { }

            TbVersion.Text = "版本：" + _versionName;
        }
    }
}
