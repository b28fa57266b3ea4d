// Stand-in for the DevIL image library's .NET wrapper, which no registry serves. It decodes the
// file with the Pfim package into a Bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DevIL
{
	public static class DevIL
	{
		/// <summary>
		/// Returns the image in the file, or null when the file can't be loaded.
		/// </summary>
		public static Bitmap LoadBitmap(string file)
		{
			try
			{
				using (Pfim.IImage image = Pfim.Pfim.FromFile(file))
				{
					PixelFormat format;
					if (image.Format == Pfim.ImageFormat.Rgba32)
						format = PixelFormat.Format32bppArgb;
					else if (image.Format == Pfim.ImageFormat.Rgb24)
						format = PixelFormat.Format24bppRgb;
					else
						return null;

					Bitmap b = new Bitmap(image.Width, image.Height, format);
					BitmapData data = b.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, format);
					int row = image.Width * image.BitsPerPixel / 8;
					for (int y = 0; y < image.Height; y++)
						Marshal.Copy(image.Data, y * image.Stride, data.Scan0 + y * data.Stride, row);
					b.UnlockBits(data);
					return b;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
