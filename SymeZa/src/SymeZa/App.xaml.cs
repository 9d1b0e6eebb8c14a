using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace SymeZa
{
	public class App : Application
	{
		public static bool InDesignMode()
		{
			return !(Application.Current is App);
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			try
			{
				base.OnStartup(e);

				string executingAssemblyName = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location);
				
				// Der Updater wir aus dem Loader gestartet, wenn die neuen exe's überspielt werden müssen...
				// Beim Ausführen den Ordner kopieren...
				if (e.Args.Contains("-Update") || executingAssemblyName.Contains("item.FenriVo.Updater.exe"))
				{
					try
					{
						// Sicherstellen, daß kein andere Updater Prozess mehr läuft.
						KillAllOtherUpdateProcesses();

						CopyNewUpdaterOverOldOne();

						// Alte Verzeichnisse aufräumen.
						DeleteOldDirectories();
					}
					catch { }
					finally
					{
						// Neuen Updater starten, damit der alte Updater aufräumt.
						StartUpdatedUpdater();
					}
				}
				else if (e.Args.Contains("-Delete"))
				{
					try
					{
						// Sicherstellen, daß kein andere Updater Prozess mehr läuft.
						KillAllOtherUpdateProcesses();

						// Updaterverzeichnis löschen.
						DeleteUpdaterDirectory();

					}
					catch { }

					new SymeZaApp().ShowDialog();
				}
				else
				{
					// Alte Verzeichnisse aufräumen.
					try
					{
						DeleteOldDirectories();
					}
					catch { }

					new SymeZaApp().ShowDialog();
				}
				this.Shutdown();
			}
			catch (Exception ex)
			{
				item.Translation.TranslationEngine.Initialize();

				// Programm lässt sich nicht laden.
				MessageBox.Show(item.Translation.TranslationEngine.Engine.TranslateString("Text_LoaderCrashedMsg") +
								"\r\n\r\n" + "Exception: " + ex.Message + " Stack: " + ex.Source + "\r\n" + ex.StackTrace + "\r\n\r\n" +
								(ex.InnerException != null ? "InnerException: " + ex.InnerException.Message : ""),
								item.Translation.TranslationEngine.Engine.TranslateString("Text_LoaderCrashed"), MessageBoxButton.OK, MessageBoxImage.Error);
				this.Shutdown();
			}
		}

		private static void KillAllOtherUpdateProcesses()
		{
			Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
			if (processes.Length > 1)
			{
				foreach (Process p in processes)
				{
					if (p.Id != Process.GetCurrentProcess().Id)
					{
						// kill other processes.
						p.Kill();
					}
				}

				// Sleep 1 second until the file locks are gone.
				Thread.Sleep(1000);
			}
		}

		private void CopyNewUpdaterOverOldOne()
		{
			string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
			string newDir = baseDir.Replace("\\Updater", "").Replace("\\update", "");
			using (StreamWriter fs = new StreamWriter(newDir + "\\UpdateLog.txt", false))
			{
				fs.WriteLine("---------------- Replacing files in '" + newDir + "' with the files from '" + baseDir + " ----------------");

				int count = 0;

				RecursivelyCopyDir(baseDir, newDir, fs, ref count);

				string oldBinDir = newDir + "\\bin";
				fs.WriteLine("Deleting directory '" + oldBinDir + "'");
				RecursivelyDeleteDir(oldBinDir, fs);
																																																				
				fs.WriteLine("Update complete.");

				// Desktopsymbol erstellen (alt)
				CreateShortcutOnDesktop(fs);

				fs.WriteLine("Starting '" + newDir + "\\SymeZa.exe'");
			}
		}

		private void CreateShortcutOnDesktop(StreamWriter fs)
		{
			try
			{
				#region desktop shortcut

				fs.WriteLine("---------------- Creating shortcut on desktop ----------------");
				
				string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
				string newDir = baseDir.Replace("\\Updater", "").Replace("\\update", "");
				string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

				string exePath = newDir + "\\SymeZa.exe";
				string shortcutPath = desktopDir + "\\item FenriVo Updater.lnk";

				IWshRuntimeLibrary.WshShell shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
				IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutPath);
				shortcut.Description = "item FenriVo Updater";
				shortcut.IconLocation = exePath.Replace('\\', '/');
				shortcut.WorkingDirectory = newDir;
				shortcut.TargetPath = exePath;
				shortcut.Save();

				fs.WriteLine("Linked: '" + shortcutPath + "' to '" + exePath + "'");

				#endregion
			}
			catch (Exception ex)
			{
				fs.WriteLine("CreateShortcutOnDesktop Exception: " + ex.Message);
			}
		}

		private static void RecursivelyCopyDir(string NewUpdaterDir, string TargetDir, StreamWriter fs, ref int count)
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
						// Copy file to the same place below the target folder.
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

		private static void RecursivelyDeleteDir(string DirPath, StreamWriter fs)
		{
			try
			{
				// Delete Subdirs
				string[] subDirs = Directory.GetDirectories(DirPath);
				bool canDeleteDir = true;
				foreach (string dirPath in subDirs)
				{
					RecursivelyDeleteDir(dirPath, fs);
				}

				// Delete Files
				string[] files = Directory.GetFiles(DirPath);
				foreach (string filePath in files)
				{
					// Do not delete this file, because it is still in use. It will be deleted later.
					if (filePath.Contains("\\bin\\Interop.USBIOCOMLib.dll"))
					{
						canDeleteDir = false;
						continue;
					}

					DeleteFile(filePath, fs);
				}

				// Delete Dir
				try
				{
					Directory.Delete(DirPath, canDeleteDir);
				}
				catch (Exception ex)
				{
					fs.WriteLine("Exception deleting directory '" + DirPath + "': " + ex.Message);
				}
			}
			catch (Exception)
			{
			}
		}

		private static void DeleteFile(string FilePath, StreamWriter fs)
		{
			try
			{
				// 1. schritt
				if (!FilePath.EndsWith(".del"))
				{
					if (File.Exists(FilePath))
					{
						File.Move(FilePath, FilePath + ".del");
					}
				}

				// 2. schritt
				File.Delete(FilePath + ".del");
			}
			catch (Exception ex)
			{
				fs.WriteLine("Exception deleting file '" + FilePath + "': " + ex.Message);
			}
		}

		private void DeleteUpdaterDirectory()
		{
			string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
			string newDir = baseDir.Replace("\\Updater", "").Replace("\\update", "");
			using (StreamWriter fs = new StreamWriter(newDir + "\\UpdateLog.txt", true))
			{
				fs.WriteLine("---------------- Starting to clean up updater directories and files ----------------");

				string updaterDirectory = newDir + "\\Updater";
				fs.WriteLine("Deleting directory '" + updaterDirectory + "'");
				RecursivelyDeleteDir(updaterDirectory, fs);

				// Delete \update Dictionary from ItemRestart update...
				updaterDirectory = newDir + "\\update";
				fs.WriteLine("Deleting directory '" + updaterDirectory + "'");
				RecursivelyDeleteDir(updaterDirectory, fs);

				fs.WriteLine("Cleanup complete.");
			}
		}

		private void DeleteOldDirectories()
		{
			string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
			string newDir = baseDir.Replace("\\Updater", "").Replace("\\update", "");
			if (File.Exists(newDir + "\\bin\\LanriRen.AFW.Shared.dll") || File.Exists(newDir + "\\bin\\LanriRen.AFW.Shared.dll.del") ||
				File.Exists(newDir + "\\bin\\item.FenriVo.exe") || File.Exists(newDir + "\\bin\\item.FenriVo.exe.del") || 
				File.Exists(newDir + "\\Ionic.Zip.Reduced.dll") || // old updater beta file
				File.Exists(newDir + "\\item.FenriVo.Updater.exe") ||
				File.Exists(newDir + "\\item.FenriVo.Loader.exe") ||
				File.Exists(newDir + "\\item.FenriVo.Loader.exe.config") ||
				File.Exists(newDir + "\\Ionic.Zip.Reduced.dll.del") || // old updater beta file
				File.Exists(newDir + "\\item.FenriVo.Updater.exe.del") ||
				File.Exists(newDir + "\\item.FenriVo.Loader.exe.del") ||
				File.Exists(newDir + "\\item.FenriVo.Loader.exe.config.del"))
			{
				using (StreamWriter fs = new StreamWriter(newDir + "\\UpdateLog.txt", true))
				{
					fs.WriteLine("---------------- Starting to clean up old updater directories and files ----------------");

					// Delete \update Dictionary from ItemRestart update...
					string dic = newDir + "\\update";
					fs.WriteLine("Deleting directory '" + dic + "'");
					RecursivelyDeleteDir(dic, fs);

					// Delete \bin Dictionary
					dic = newDir + "\\bin";
					fs.WriteLine("Deleting directory '" + dic + "'");
					RecursivelyDeleteDir(dic, fs);

					// Delete \backup Dictionary
					dic = newDir + "\\backup";
					fs.WriteLine("Deleting directory '" + dic + "'");
					RecursivelyDeleteDir(dic, fs);

					// Delete \dpinst Dictionary
					dic = newDir + "\\dpinst";
					fs.WriteLine("Deleting directory '" + dic + "'");
					RecursivelyDeleteDir(dic, fs);

					// Delete old '\item.FenriVo.Loader.exe' File
					string fil = newDir + "\\item.FenriVo.Loader.exe";
					fs.WriteLine("Deleting file '" + fil + "'");
					DeleteFile(fil, fs);
					fil = newDir + "\\item.FenriVo.Loader.exe.config";
					fs.WriteLine("Deleting file '" + fil + "'");
					DeleteFile(fil, fs);

					// Delete old '\Ionic.Zip.Reduced.dll' File, old updater beta file
					fil = newDir + "\\Ionic.Zip.Reduced.dll";
					fs.WriteLine("Deleting file '" + fil + "'");
					DeleteFile(fil, fs);

					fil = newDir + "\\item.FenriVo.Updater.exe";
					fs.WriteLine("Deleting file '" + fil + "'");
					DeleteFile(fil, fs);

					fil = newDir + "\\bin\\item.FenriVo.exe";
					fs.WriteLine("Deleting file '" + fil + "'");
					DeleteFile(fil, fs);

					fs.WriteLine("Cleanup complete.");
				}
			}
		}

		private void StartUpdatedUpdater()
		{
			string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
			string newDir = baseDir.Replace("\\Updater", "").Replace("\\update", "");
			string newUpdaterPath = newDir + "\\SymeZa.exe";
			if (File.Exists(newUpdaterPath))
			{
				Process proc = new Process();
				proc.StartInfo.FileName = newUpdaterPath;
				proc.StartInfo.Arguments = "-Delete";
				proc.StartInfo.CreateNoWindow = false;
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				proc.StartInfo.WorkingDirectory = newDir;
				try
				{
					proc.Start();
					Shutdown();
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Application Entry Point.
		/// </summary>
		[System.STAThread]
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		public static void Main()
		{
			SymeZa.App app = new SymeZa.App();
			app.Run();
		}
	}
}
