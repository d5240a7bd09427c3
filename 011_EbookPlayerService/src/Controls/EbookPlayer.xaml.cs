using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Ebook.Infrastructure.Player;
using Ebook.Infrastructure.Player.Entity;
using Ebook.Utils;

namespace Ebook.Player.Controls
{
    /// <summary>
    /// 课本页面视图: 单页或双页显示页面封面图片及其热区
    /// </summary>
    public partial class EbookPlayer : UserControl
    {
        /// <summary>
        /// 点击热区
        /// </summary>
        public event Action<UiHotSpace> HotSpaceClick;

        public EbookPlayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前显示的热区
        /// </summary>
        public List<UiHotSpace> HotSpaces { get; } = new List<UiHotSpace>();

        /// <summary>
        /// 显示页面; 单页模式下 right 为 null
        /// </summary>
        public void ShowPages(IEbPage left, IEbPage right, bool hotspotVisible)
        {
            HotSpaces.Clear();
            ShowPage(LeftPage, LeftImage, LeftCanvas, left, PageType.Left, hotspotVisible);
            ShowPage(RightPage, RightImage, RightCanvas, right, PageType.Right, hotspotVisible);
        }

        public void SetHotspotVisible(bool visible)
        {
            foreach (var hs in HotSpaces)
                hs.BorderVisible = visible;
        }

        private void ShowPage(Grid grid, Image image, Canvas canvas, IEbPage page, PageType pageType, bool hotspotVisible)
        {
            canvas.Children.Clear();
            if (page?.Cover == null)
            {
                grid.Visibility = Visibility.Collapsed;
                image.Source = null;
                return;
            }
            grid.Visibility = Visibility.Visible;
            grid.Width = page.Cover.Width;
            grid.Height = page.Cover.Height;
            image.Source = LoadCover(page.Cover);
            if (page.Content == null)
                return;
            foreach (var content in page.Content)
            {
                var hs = new UiHotSpace(content, pageType, hotspotVisible);
                hs.MouseLeftButtonUp += HotSpace_MouseLeftButtonUp;
                HotSpaces.Add(hs);
                canvas.Children.Add(hs);
            }
        }

        private void HotSpace_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HotSpaceClick?.Invoke((UiHotSpace)sender);
        }

        /// <summary>
        /// 已缓存的封面从加密缓存中解密读取, 未缓存的从网络读取
        /// </summary>
        private static BitmapSource LoadCover(IEbCover cover)
        {
            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                if (!string.IsNullOrEmpty(cover.ImagePath) && File.Exists(cover.ImagePath))
                    bitmap.StreamSource = new MemoryStream(EncryptHelper.DecryptBytes(File.ReadAllBytes(cover.ImagePath)));
                else if (!string.IsNullOrEmpty(cover.Url))
                    bitmap.UriSource = new Uri(cover.Url);
                else
                    return null;
                bitmap.EndInit();
                return bitmap;
            }
            catch (Exception ex)
            {
                LogHelper.Error("LoadCover error:" + ex);
                return null;
            }
        }
    }
}
