// Stand-in for the Windows Phone 7.1 SDK (Silverlight): brushes, colours and bitmaps. A renderer is
// not rebuilt: a WriteableBitmap saves a blank placeholder JPEG, and sizes it cannot tell are 0.
using System.IO;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
    }

    public static class Colors
    {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public class Brush { }
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }
    public class ImageBrush : Brush { public ImageSource ImageSource { get; set; } }
    public class Transform { }
    public class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    [Flags]
    public enum BitmapCreateOptions { None = 0, DelayCreation = 2, IgnoreImageCache = 8, BackgroundCreation = 16 }

    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
        /// <summary>Takes the encoded picture; without a decoder its size stays unknown (0).</summary>
        public virtual void SetSource(Stream streamSource) { }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
        public BitmapCreateOptions CreateOptions { get; set; }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight) { PixelWidth = pixelWidth; PixelHeight = pixelHeight; }
        public WriteableBitmap(BitmapSource source) { PixelWidth = source.PixelWidth; PixelHeight = source.PixelHeight; }
        /// <summary>Renders the element: its own Width and Height give the size, nothing is drawn.</summary>
        public WriteableBitmap(UIElement element, Transform transform)
        {
            var f = element as FrameworkElement;
            if (f != null && !double.IsNaN(f.Width)) PixelWidth = (int)f.Width;
            if (f != null && !double.IsNaN(f.Height)) PixelHeight = (int)f.Height;
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Writes a blank (mid-grey) baseline JPEG of the asked size: one grey channel whose blocks
        /// all hold a zero DC difference and an end-of-block, each a one-bit code.
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var w = new BinaryWriter(targetStream);
            Action<int> u16 = v => { w.Write((byte)(v >> 8)); w.Write((byte)v); };
            u16(0xFFD8);
            u16(0xFFDB); u16(67); w.Write((byte)0); for (int i = 0; i < 64; i++) w.Write((byte)1);
            u16(0xFFC0); u16(11); w.Write((byte)8); u16(targetHeight); u16(targetWidth); w.Write((byte)1); w.Write((byte)1); w.Write((byte)0x11); w.Write((byte)0);
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                u16(0xFFC4); u16(20); w.Write(table); w.Write((byte)1); for (int i = 1; i < 16; i++) w.Write((byte)0); w.Write((byte)0);
            }
            u16(0xFFDA); u16(8); w.Write((byte)1); w.Write((byte)1); w.Write((byte)0); w.Write((byte)0); w.Write((byte)63); w.Write((byte)0);
            long bits = 2L * ((targetWidth + 7) / 8) * ((targetHeight + 7) / 8);
            for (long i = 0; i < bits / 8; i++) w.Write((byte)0);
            if (bits % 8 != 0) w.Write((byte)(0xFF >> (int)(bits % 8)));
            u16(0xFFD9);
            w.Flush();
        }
    }
}

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) { return (reference as FrameworkElement)?.Parent; }
    }
}
