// Stand-in for WPF's imaging (PresentationCore: System.Windows.Media, .Imaging) where Mono has none: a picture file's
// pixel size, read from its PNG header, and scaled by a ScaleTransform.
using System;
using System.IO;

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }

    public abstract class Transform
    {
        internal abstract (double X, double Y) Scale { get; }
    }

    public sealed class ScaleTransform : Transform
    {
        public ScaleTransform(double scaleX, double scaleY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public double ScaleX { get; }

        public double ScaleY { get; }

        internal override (double X, double Y) Scale => (ScaleX, ScaleY);
    }
}

namespace System.Windows.Media.Imaging
{
    public enum BitmapCacheOption
    {
        Default,
        OnDemand,
        OnLoad,
        None
    }

    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapCacheOption CacheOption { get; set; }

        public Uri UriSource { get; set; }

        public void BeginInit() { }

        /// <summary>
        /// Reads the pixel size from the PNG header of UriSource's file.
        /// </summary>
        public void EndInit()
        {
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(UriSource.LocalPath))
            {
                if (stream.Read(header, 0, 24) < 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
                    throw new NotSupportedException("Not a PNG picture: " + UriSource);
            }
            PixelWidth = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            PixelHeight = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
        }
    }

    public sealed class TransformedBitmap : BitmapSource
    {
        public TransformedBitmap(BitmapSource source, Transform newTransform)
        {
            PixelWidth = (int)Math.Round(source.PixelWidth * newTransform.Scale.X);
            PixelHeight = (int)Math.Round(source.PixelHeight * newTransform.Scale.Y);
        }
    }
}
