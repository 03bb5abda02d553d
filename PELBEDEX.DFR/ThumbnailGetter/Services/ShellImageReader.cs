using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace ThumbnailGetter.Services
{
    /// <summary>
    /// Reads a file's icon and thumbnail from the Windows shell as PNG bytes.
    /// </summary>
    public static class ShellImageReader
    {
        #region Native

        [ComImport]
        [Guid("bcc18b79-ba16-442f-80c4-8a59c30c463b")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItemImageFactory
        {
            void GetImage(NativeSize size, int flags, out IntPtr bitmapHandle);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeSize
        {
            public int Width;
            public int Height;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void SHCreateItemFromParsingName(string path, IntPtr bindContext, [MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId, out IShellItemImageFactory factory);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr objectHandle);

        #endregion

        /// <summary>
        /// The icon Windows shows for the file.
        /// </summary>
        public static byte[] ReadIcon(string filePath)
        {
            using (Icon icon = Icon.ExtractAssociatedIcon(filePath))
            using (Bitmap bitmap = icon.ToBitmap())
            {
                return ToPng(bitmap);
            }
        }

        /// <summary>
        /// The shell's preview of the file, fitted in a square of the given size; the shell falls
        /// back on the icon for a file with no preview.
        /// </summary>
        public static byte[] ReadThumbnail(string filePath, int size)
        {
            SHCreateItemFromParsingName(filePath, IntPtr.Zero, typeof(IShellItemImageFactory).GUID, out IShellItemImageFactory factory);
            factory.GetImage(new NativeSize { Width = size, Height = size }, 0, out IntPtr bitmapHandle);
            try
            {
                using (Bitmap bitmap = Image.FromHbitmap(bitmapHandle))
                {
                    return ToPng(bitmap);
                }
            }
            finally
            {
                DeleteObject(bitmapHandle);
                Marshal.ReleaseComObject(factory);
            }
        }

        private static byte[] ToPng(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
