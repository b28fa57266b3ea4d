/*
 * Finds and validates three tool paths: a source folder, a runtime data folder and a build
 * executable. For each, a Valid check tests the path on disk. A Set method shows a browse dialog
 * and returns the chosen path, or an empty string on cancel or on a bad choice. The plain-named
 * method loops over the two until the path is valid.
 */
using System.IO;
using System.Windows.Forms;

namespace Skinny.ToolsCommon
{
	public class Settings
	{
		public static bool ValidSourceFolder(string f)
		{
			// A source folder has settings.ini but no compile_versions.sjson, which is what tells
			// it apart from a runtime data folder.
			return Directory.Exists(f) && File.Exists(f + "\\settings.ini") && !File.Exists(f + "\\compile_versions.sjson");
		}

		public static string SetSourceFolder(string source_folder)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = "Locate the game source data folder";
			dlg.SelectedPath = source_folder;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string path = dlg.SelectedPath;
				if (!ValidSourceFolder(path))
				{
					MessageBox.Show(path + " does not look like a source folder");
					return "";
				}
				return path;
			}
			return "";
		}

		public static string SourceFolder(string source_folder)
		{
			// An empty result from a cancel fails validation, so the dialog reopens until the user
			// picks a valid folder.
			while (!ValidSourceFolder(source_folder))
			{
				source_folder = SetSourceFolder(source_folder);
			}

			return source_folder;
		}

		public static bool ValidDataFolder(string f)
		{
			// A data folder needs both settings.ini and compile_versions.sjson.
			return Directory.Exists(f) && File.Exists(f + "\\settings.ini") && File.Exists(f + "\\compile_versions.sjson");
		}

		public static string SetDataFolder(string data_folder)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = "Locate the game runtime data folder";
			dlg.SelectedPath = data_folder;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string path = dlg.SelectedPath;
				if (!ValidDataFolder(path))
				{
					MessageBox.Show(path + " does not look like a runtime data folder");
					return "";
				}
				return path;
			}
			return "";
		}

		public static string DataFolder(string data_folder)
		{
			// As with SourceFolder, the loop only ends once a valid data folder has been chosen.
			while (!ValidDataFolder(data_folder))
			{
				data_folder = SetDataFolder(data_folder);
			}

			return data_folder;
		}

		public static bool ValidBuildExe(string f)
		{
			return File.Exists(f);
		}

		public static string SetBuildExe(string build_exe)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Title  = "Choose the build executable";
			dlg.Filter = "Exe Files|*.exe";
			// The current exe path, even an invalid one, seeds where the dialog opens.
			dlg.InitialDirectory = build_exe;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string path = dlg.FileName;
				if (!ValidBuildExe(path))
				{
					MessageBox.Show(path + " does not look like a build exe");
					return "";
				}
				return path;
			}
			return "";
		}

		public static string BuildExe(string build_exe)
		{
			// The loop repeats the file dialog until an existing file is chosen.
			while (!ValidBuildExe(build_exe))
			{
				build_exe = SetBuildExe(build_exe);
			}

			return build_exe;
		}
	}
}
