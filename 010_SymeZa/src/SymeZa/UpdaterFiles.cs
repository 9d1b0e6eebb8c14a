using System;
using System.IO;

namespace SymeZa
{
	/// <summary>
	/// The file copy of the -Update mode (App): the new updater's files over the installation.
	/// </summary>
	public static class UpdaterFiles
	{
		/// <summary>
		/// Copies the files of NewUpdaterDir and its sub-folders to the same places below TargetDir.
		/// </summary>
		public static void RecursivelyCopyDir(string NewUpdaterDir, string TargetDir, StreamWriter fs, ref int count)
		{
			try
			{
				// Create Subdirs
				string[] subDirs = Directory.GetDirectories(NewUpdaterDir);
				foreach (string dirPath in subDirs)
				{
					RecursivelyCopyDir(dirPath, Path.Combine(TargetDir, Path.GetFileName(dirPath)), fs, ref count);
				}

				// Copy Files
				string[] files = Directory.GetFiles(NewUpdaterDir);
				foreach (string filePath in files)
				{
					count++;
					try
					{
						// Copy file.
						string targetDestination = Path.Combine(TargetDir, Path.GetFileName(filePath));

						if (!Directory.Exists(Path.GetDirectoryName(targetDestination)))
							Directory.CreateDirectory(Path.GetDirectoryName(targetDestination));

						fs.WriteLine((count).ToString() + ". Updating '" + targetDestination + "'");

						File.Copy(filePath, targetDestination, true);
					}
					catch (Exception ex)
					{
						fs.WriteLine("Exception copying file '" + filePath + "': " + ex.Message);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
