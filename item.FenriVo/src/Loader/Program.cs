/*
 * Runs before the main program: it lets one loader run per install path, ends processes started
 * from its folder, restores or applies updater packages from the shared update folder, runs the
 * updater and finally starts item.FenriVo.exe and exits. The updater's exit code steers the loop
 * in Main: NeedUpdate starts another round, any other result launches the program. Applying a zip
 * first needs write access to the working directory and to the files in the loader's folder;
 * without it the program is launched without updating. Updater.zip holds the current updater files
 * while a package is extracted and is restored at the next start if it is still there.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace item.FenriVo.Loader
{
    /// <summary>
    /// Paths and names shared by the loader's steps; the static constructor builds the update
    /// folder path under the common application data folder.
    /// </summary>
    internal static class Statics
    {

        /// <summary>
        /// Exit codes of the updater process as Main reads them; RunUpdater also returns
        /// ItemFilesNotFound itself when the updater cannot be started.
        /// </summary>
        internal enum UpdaterReturnCodes
        {
            DownloadFailed = -2,
            UpdaterWrongFormat = -3,
            Ok = 0,
            NeedUpdate = 600,
            DeleteFailed = -4,
            ItemFilesNotFound = -5
        }


        internal static class Packages
        {
            internal const string Updater = "Updater";
            internal const string FenriVo = "FenriVo";
        }


        /// <summary>
        /// Ends with a directory separator, because ExtractUpdaterUpdateToDirectory appends a zip's
        /// file name to it directly.
        /// </summary>
        internal static readonly string UpdaterDataPath;

        /// <summary>
        /// When this file exists, LaunchItemAndExit empties and recreates the update folder before
        /// starting the program.
        /// </summary>
        internal static readonly string CancelFile;

        internal const string UpdaterFile = "item.FenriVo.Updater.exe";

        internal const string UpdaterZipBackup = "Updater.zip";

        internal const string FenriVoFile = "item.FenriVo.exe";

        /// <summary>
        /// Contents of the Updater.zip backup; entries missing from the working directory are left
        /// out.
        /// </summary>
        internal static readonly string[] FilesToInclude = new[] {
            UpdaterFile,
            "LanriRen.AFW.Core.Services.dll",
            "LanriRen.AFW.Shared.dll",
            "Ionic.Zip.Reduced.dll",
            "NLog.dll"
        };

        static Statics()
        {
            string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            UpdaterDataPath = Path.Combine(specialFolder, "Sample Vendor Ltd", "item FenriVo", "Updates") + Path.DirectorySeparatorChar;

            CancelFile = Path.Combine(UpdaterDataPath, "Cancel");
        }
    }

    class Program
    {
        /// <summary>
        /// Held in a static field so the named handle stays open as long as the loader runs; a
        /// second loader from the same path then finds it already created.
        /// </summary>
        private static EventWaitHandle _mutexEvent;

        /// <summary>
        /// Returns bare file names, not paths, of files anywhere under the loader's folder that are
        /// read-only or cannot be opened for writing.
        /// </summary>
        static string[] GetWriteProtectedFiles()
        {
            string[] allFiles = Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*", SearchOption.AllDirectories);
            var writeProtectedFilesRel = new List<string>();
            // The libraries the Loader itself has loaded are in use by it, as its own file is.
            var loadedFiles = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => a.Location).ToList();
            foreach (string filePath in allFiles)
            {
                FileInfo fInfo = new FileInfo(filePath);
                bool hasWriteAccess = true;
                // Files the loader itself has open, debugger host files and .pdb files are not
                // tested.
                if (!loadedFiles.Contains(filePath, StringComparer.OrdinalIgnoreCase) && !filePath.Contains("item.FenriVo.Loader.exe") && !filePath.Contains(".vshost.exe") && !filePath.Contains(".pdb"))
                {
                    try
                    {
                        // OpenWrite opens an existing file without truncating it, so the test
                        // leaves the content unchanged.
                        using (fInfo.OpenWrite())
                        { }
                    }
                    catch (Exception)
                    {
                        hasWriteAccess = false;
                    }
                    if (fInfo.IsReadOnly || !hasWriteAccess)
                        writeProtectedFilesRel.Add(Path.GetFileName(filePath));
                }
            }
            return writeProtectedFilesRel.ToArray();
        }

        /// <summary>
        /// Each round ends processes from the install folder, restores a leftover backup, applies
        /// updater packages and runs the updater.
        /// </summary>
        static void Main()
        {
            if (IsAlreadyRunning())
                Environment.Exit(0);
            try
            {
                while (true)
                {
                    KillItemFenriVo();

                    CreateFolderStructure(Statics.UpdaterDataPath);

                    RestoreUpdaterBackupIfExists();
                    UpdateIfPossible();

                    // A NeedUpdate result (600) repeats the whole round; any other code, or a
                    // failed start of the updater, launches the program, and LaunchItemAndExit
                    // ends the process, so such a round does not return to the loop.
                    int updaterResult = RunUpdater();
                    if (updaterResult == (int)Statics.UpdaterReturnCodes.ItemFilesNotFound)
                    {
                        LaunchItemAndExit(true);
                        continue;
                    }

                    if (updaterResult == (int)Statics.UpdaterReturnCodes.NeedUpdate)
                        continue; // All to run the updater again
                    if (updaterResult == (int)Statics.UpdaterReturnCodes.DownloadFailed)
                    {
                        LaunchItemAndExit(true);
                    }

                    LaunchItemAndExit(true);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("An exception occured:" + Environment.NewLine + exception);
            }
        }


        /// <summary>
        /// Tests the working directory by creating and deleting a file, then tests the loader
        /// folder's files; on failure it shows a message and returns false, and callers then launch
        /// the program without updating.
        /// </summary>
        private static bool GotRequiredRights()
        {
            try
            {
                using (File.Create(".\\dummy")) { }

                File.Delete(".\\dummy");
            }
            catch (Exception)
            {
                MessageBox.Show("Missing write access to the root directory. Aborting update process");
                return false;
            }

            var protectedFiles = GetWriteProtectedFiles();

            if (protectedFiles.Length > 0)
            {
                MessageBox.Show("A few files are write protected or in use. Aborting the update process\n\nWrite-Protected files:\n" + string.Join(", ", protectedFiles).Trim().TrimEnd(','));
                return false;
            }

            return true;
        }


        private static bool IsAlreadyRunning()
        {
            bool createdNew;
            // Windows reads a backslash in a kernel object name as a namespace separator, so the
            // path's backslashes are replaced to make a valid name unique per install path.
            _mutexEvent = new EventWaitHandle(false, EventResetMode.ManualReset, Assembly.GetExecutingAssembly().Location.Replace("\\", "#"), out createdNew);
            return !createdNew;
        }


        /// <summary>
        /// Builds the path one segment at a time; with UpdaterDataPath ending in a separator, the
        /// last segment is empty and just repeats the full path.
        /// </summary>
        private static void CreateFolderStructure(string folderStructure)
        {
            var folders = folderStructure.Split(Path.DirectorySeparatorChar);
            string currentPath = "";
            foreach (var folder in folders)
            {
                currentPath += folder + Path.DirectorySeparatorChar;
                if (!Directory.Exists(currentPath))
                    Directory.CreateDirectory(currentPath);
            }
        }

        /// <summary>
        /// Files left in TempFiles beside the loader replace the files of the same name in the
        /// loader's folder, then the folder is removed.
        /// </summary>
        private static void MoveTemps()
        {
            var startPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var tempPath = Path.Combine(startPath, "TempFiles");
            if (!Directory.Exists(tempPath))
                return;

            foreach(var tmp in Directory.GetFiles(tempPath))
            {
                string fileName = Path.GetFileName(tmp);
                string newPath = Path.Combine(startPath, fileName);
                if (File.Exists(newPath))
                    File.Delete(newPath);
                File.Move(tmp, newPath);
            }
            Directory.Delete(tempPath);
        }

        /// <summary>
        /// Whatever happens, the loader process ends here; a failure to start the program is
        /// ignored.
        /// </summary>
        private static void LaunchItemAndExit(bool moveTemps = false)
        {
            if (moveTemps)
                MoveTemps();

            if (File.Exists(Statics.CancelFile))
            {
                Directory.Delete(Statics.UpdaterDataPath, true);
                Directory.CreateDirectory(Statics.UpdaterDataPath);
            }

            try
            {
                if (File.Exists("item.FenriVo.exe"))
                    Process.Start("item.FenriVo.exe");
            }
            catch (Exception)
            { /* fail silently */ }
            Environment.Exit(0);
        }

        /// <summary>
        /// Any zip in the update folder triggers the rights check, but only zips whose name
        /// contains "updater", in any case, are extracted here into the working directory; the
        /// others stay for the updater.
        /// </summary>
        private static void UpdateIfPossible()
        {
            DirectoryInfo updaterDataDirectory = new DirectoryInfo(Statics.UpdaterDataPath);
            var updateZips = updaterDataDirectory.GetFiles("*.zip", SearchOption.TopDirectoryOnly);

            if (updateZips.Length > 0 && !GotRequiredRights())
                LaunchItemAndExit();

            foreach (var updateZip in updateZips)
                if (updateZip.Name.ToLower().Contains("Updater".ToLower()))
                    ExtractUpdaterUpdateToDirectory(updateZip.Name, "." + Path.DirectorySeparatorChar);
        }
        

        /// <summary>
        /// The backup is written before extracting, so an interrupted extraction leaves Updater.zip
        /// for RestoreUpdaterBackupIfExists at the next start.
        /// </summary>
        private static void ExtractUpdaterUpdateToDirectory(string zipFileName, string outputDirectory)
        {
            using (var zip = new ZipFile())
            {
                foreach (var fileToInclude in Statics.FilesToInclude)
                    if (File.Exists(fileToInclude))
                        zip.AddFile(fileToInclude);
                zip.Save("Updater.zip");
            }

            string zipFilePath = Statics.UpdaterDataPath + zipFileName;

            using (ZipFile zip = ZipFile.Read(zipFilePath))
            {
                Directory.CreateDirectory(outputDirectory);
                zip.ExtractAll(outputDirectory, ExtractExistingFileAction.OverwriteSilently);
            }

            // A delete that fails is ignored; a leftover Updater.zip is then restored at the next
            // start, and a leftover package is extracted again.
            try
            {
                File.Delete(zipFilePath);
                File.Delete("Updater.zip");
            }
            catch(Exception)
            { /* fail silently */ }
        }

        private static int RunUpdater()
        {
            Process process = null;
            try
            {
                process = Process.Start(Statics.UpdaterFile, "Loader");
                // The "Loader" argument goes to the updater; the wait is capped at int.MaxValue
                // milliseconds, about 24.8 days.
                process.WaitForExit(int.MaxValue);
            }
            catch (Exception)
            {
                return (int)Statics.UpdaterReturnCodes.ItemFilesNotFound;
            }
            int exitCode = process.ExitCode;
            process.Dispose();
            return exitCode;
        }


        /// <summary>
        /// With a backup present, the update folder is emptied, dropping any downloaded packages,
        /// before the backed-up updater files are extracted over the working directory.
        /// </summary>
        private static void RestoreUpdaterBackupIfExists()
        {
            if (!File.Exists(Statics.UpdaterZipBackup))
                return;

            if (!GotRequiredRights())
                LaunchItemAndExit();

            if (Directory.Exists(Statics.UpdaterDataPath))
            {
                Directory.Delete(Statics.UpdaterDataPath, true);
                Directory.CreateDirectory(Statics.UpdaterDataPath);
            }

            using (ZipFile zip = ZipFile.Read(Statics.UpdaterZipBackup))
                zip.ExtractAll("." + Path.DirectorySeparatorChar, ExtractExistingFileAction.OverwriteSilently);

            File.Delete(Statics.UpdaterZipBackup);
        }
        /// <summary>
        /// Appends a timestamped line to LoaderLog.txt in the loader's folder.
        /// </summary>
        internal static void LogError(string message)
        {
            var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            File.AppendAllText(directory + "\\LoaderLog.txt", DateTime.Now + ": " + message + Environment.NewLine);
        }
        /// <summary>
        /// Ends every readable process whose executable lies in the loader's folder or below it,
        /// except the loader itself and debugger hosts; processes whose main module cannot be read
        /// are skipped.
        /// </summary>
        private static void KillItemFenriVo()
        {
            string loaderFile = Assembly.GetExecutingAssembly().Location;
            string loaderFolder = Path.GetDirectoryName(loaderFile);
            string loaderFileName = Path.GetFileName(loaderFile);

            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                string processFileName;
                try
                {
                    processFileName = process.MainModule.FileName;
                }
                catch
                {
                    continue; //no rights
                }
                if (processFileName.Contains(loaderFolder + Path.DirectorySeparatorChar) && !processFileName.Contains("vshost") && !processFileName.Contains(loaderFileName))
                {
                    process.Kill();
                }
            }
        }
    }
}
