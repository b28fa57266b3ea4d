/*
 * Static helpers for the tools. They map between file paths and slash-separated resource names and
 * build Hashtables and ArrayLists from argument lists. They turn lists of ISaveable or IExportable
 * items into ArrayLists of their Hashtables. They also load a DDS image into an opaque 24-bit
 * Bitmap of a requested square size.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using DevIL;

namespace Skinny.ToolsCommon
{
	public class Utils
	{
		public static string ToResourceName(string base_dir, string file, string extension)
		{
			// C:/data/level/project/core/whatever/file.lua -> core/whatever/file

			string r = file.Substring(base_dir.Length, file.Length - base_dir.Length - extension.Length);
			return r.Replace("\\", "/");
		}

		public static string ToFileName(string base_dir, string resource_name, string extension)
		{
			// core/whatever/file -> D:\levels\core\whatever\file

			string r = base_dir + "/" + resource_name + extension;
			return r.Replace("/", "\\");
		}

		public static Hashtable H(params object[] objects)
		{
			Hashtable r = new Hashtable();
			// Arguments alternate key, value; an odd count throws on the missing final value, and
			// a repeated key keeps the later value.
			for (int ii = 0; ii < objects.Length; ii+=2)
			{
				r[objects[ii]] = objects[ii+1];
			}
			return r;
		}

		public static ArrayList A(params object[] objects)
		{
			ArrayList r = new ArrayList();
			for (int ii = 0; ii < objects.Length; ii++)
			{
				r.Add(objects[ii]);
			}
			return r;
		}

		/// <summary>
		/// Order is kept, so element ii of the result is list[ii].Save().
		/// </summary>
		public static ArrayList Save<T>(List<T> list) where T : ISaveable
		{
			ArrayList r = new ArrayList();

			for (int ii = 0; ii < list.Count; ii++)
			{
				r.Add(list[ii].Save());
			}

			return r;
		}

		public static ArrayList Export<T>(List<T> list) where T : IExportable
		{
			ArrayList r = new ArrayList();

			for (int ii = 0; ii < list.Count; ii++)
			{
				r.Add(list[ii].Export());
			}

			return r;
		}

		public static Bitmap LoadDds(string file, int size)
		{
			// Workaround to avoid PixelFormat.Format32bppPArgb as DevIL always
			// loads DDS files with that format, which .NET hates.
			Bitmap b = DevIL.DevIL.LoadBitmap(file);
			// A failed load returns null instead of a bitmap.
			if (b == null)
				return b;
			Bitmap r = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			Graphics g = Graphics.FromImage(r);
			// The alpha input row is zeroed and the last row adds 1 to alpha, so every pixel
			// becomes opaque while RGB passes through unchanged.
			System.Drawing.Imaging.ColorMatrix cm = new System.Drawing.Imaging.ColorMatrix(new float[][]
			{
				new float[] { 1, 0, 0, 0, 0 },
				new float[] { 0, 1, 0, 0, 0 },
				new float[] { 0, 0, 1, 0, 0 },
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, 1, 1 },
			});
			System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
			attr.SetColorMatrix(cm);
			// Scales the whole source image to fill size by size pixels.
			g.DrawImage(b, new Rectangle(0, 0, size, size), 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, attr);
			g.Dispose();
			attr.Dispose();
			b.Dispose();
			return r;
		}
	}
}
