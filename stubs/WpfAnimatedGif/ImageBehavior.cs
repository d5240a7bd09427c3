// Replacement for WpfAnimatedGif (see WpfAnimatedGif.csproj): shows a GIF's frames in turn.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        /// <summary>
        /// Shows source in image; a GIF of several frames plays them in a loop, each for its own
        /// delay (100 ms when it names none).
        /// </summary>
        public static void SetAnimatedSource(Image image, ImageSource source)
        {
            image.BeginAnimation(Image.SourceProperty, null);
            image.Source = source;
            var bitmap = source as BitmapImage;
            if (bitmap == null || bitmap.UriSource == null)
            {
                return;
            }
            var uri = bitmap.UriSource.IsAbsoluteUri ? bitmap.UriSource : new Uri(bitmap.BaseUri, bitmap.UriSource);
            var decoder = new GifBitmapDecoder(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            if (decoder.Frames.Count < 2)
            {
                return;
            }
            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            var time = TimeSpan.Zero;
            foreach (var frame in decoder.Frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
                time += GetDelay(frame);
            }
            animation.Duration = time;
            image.BeginAnimation(Image.SourceProperty, animation);
        }

        private static TimeSpan GetDelay(BitmapFrame frame)
        {
            var metadata = frame.Metadata as BitmapMetadata;
            var delay = metadata != null && metadata.ContainsQuery("/grctlext/Delay")
                ? Convert.ToInt32(metadata.GetQuery("/grctlext/Delay")) * 10
                : 0;
            return TimeSpan.FromMilliseconds(delay > 0 ? delay : 100);
        }
    }
}
