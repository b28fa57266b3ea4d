using System.Drawing;

namespace launcher.Properties
{
	/// <summary>
	/// The launcher's pictures, embedded in launcher.exe from the Resources folder.
	/// </summary>
	internal class Resources
	{
		static Bitmap Load(string name)
		{
			return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("launcher.Resources." + name + ".png"));
		}

		internal static Bitmap lng { get { return Load("lng"); } }
		internal static Bitmap telreno { get { return Load("telreno"); } }
		internal static Bitmap jalbetra { get { return Load("jalbetra"); } }
		internal static Bitmap stonegiant { get { return Load("stonegiant"); } }
	}
}
