// Stand-in for SlimDX's DXGI classes, holding only what the launcher names. DXGI is a Windows
// device API; this reports one adapter with three outputs and a short fixed list of display modes.
using System.Collections.ObjectModel;

namespace SlimDX
{
	// Nothing here holds a device handle, so there is nothing to release.
	public class ComObject : System.IDisposable
	{
		public void Dispose()
		{
		}
	}
}

namespace SlimDX.DXGI
{
	public enum Format
	{
		R8G8B8A8_UNorm
	}

	public enum DisplayModeEnumerationFlags
	{
		Interlaced
	}

	public class SwapChainDescription
	{
	}

	public enum SwapEffect
	{
	}

	public class ModeDescription
	{
		public int Width;
		public int Height;

		public ModeDescription(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public class AdapterDescription
	{
		public string Description = "Stand-in Display Adapter";
	}

	public class Output : ComObject
	{
		ModeDescription[] _modes;

		public Output(params ModeDescription[] modes)
		{
			_modes = modes;
		}

		public ReadOnlyCollection<ModeDescription> GetDisplayModeList(Format format, DisplayModeEnumerationFlags flags)
		{
			return new ReadOnlyCollection<ModeDescription>(_modes);
		}
	}

	public class Adapter : ComObject
	{
		public AdapterDescription Description = new AdapterDescription();

		// The later outputs repeat some sizes of the first and add one of their own.
		Output[] _outputs = new Output[]
		{
			new Output(new ModeDescription(800, 600), new ModeDescription(1024, 768), new ModeDescription(1280, 720), new ModeDescription(1280, 1024), new ModeDescription(1920, 1080)),
			new Output(new ModeDescription(1280, 720), new ModeDescription(1920, 1080), new ModeDescription(2560, 1440)),
			new Output(new ModeDescription(1280, 720), new ModeDescription(1600, 900)),
		};

		public int GetOutputCount()
		{
			return _outputs.Length;
		}

		public Output GetOutput(int index)
		{
			return _outputs[index];
		}
	}

	public class Factory : ComObject
	{
		public int GetAdapterCount()
		{
			return 1;
		}

		public Adapter GetAdapter(int index)
		{
			return new Adapter();
		}
	}
}

namespace SlimDX.Direct3D11
{
	public class Device
	{
	}
}
