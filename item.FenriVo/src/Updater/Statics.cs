using System;

namespace item.FenriVo.Updater
{
    /// <summary>
    /// Static holder of update, log and path settings; every path here is fixed when the class is
    /// first touched, so changing a value means restarting the process.
    /// </summary>
    internal static class Statics
    {
        // the folder in ProgramData where external update packages (.zip-files)
        // are put that will be scanned for (in Loader's case FenriVo: FenriVo.zip and Updater.zip)
        internal static readonly string UpdatePackageFolder = System.IO.Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
            "Contoso Automation Ltd\\Contoso FenriVo", "Updates\\"
        );

        // Cancel file in ProgramData
        internal static readonly string CancelFile = System.IO.Path.Combine(UpdatePackageFolder, "Cancel");
        /// <summary>
        /// Sits beside the Updates folder, not inside it, so clearing update packages leaves the
        /// log in place.
        /// </summary>
        internal static readonly string LoaderLogFile = System.IO.Path.Combine(
			System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
			"Contoso Automation Ltd\\Contoso FenriVo", "loaderLog.txt");
        internal static readonly string UpdaterLogFile = System.IO.Path.Combine(
			System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
			"Contoso Automation Ltd\\Contoso FenriVo", "updaterLog.txt");
		
        // notify Loader about version status
        internal const string VersionFile = "version.txt";

        // known paths for FenriVo and Updater
        internal const string FenriVoFolder = "..\\bin\\";
        internal const string FenriVoExe = "item.FenriVo.exe";
        internal const string FenriVoBackup = "..\\backup\\FenriVo.zip";

        internal const string UpdaterFolder = ".\\update\\";
        internal const string UpdaterExe = "item.FenriVo.Updater.exe";
        internal const string UpdaterBackup = ".\\backup\\Updater.zip";

        /// <summary>
        /// These names match the package file names without ".zip" (FenriVo.zip, Updater.zip).
        /// </summary>
        internal static class Packages
        {
            internal const string Updater = "Updater";
            internal const string FenriVo = "FenriVo";
        }

        // return codes for Loader when calling Updater
        internal enum ReturnCodes
        {
            DownloadFailed = -2,
            UpdaterWrongFormat = -3,
            Ok = 0,
            NeedUpdate = 600,
            DeleteFailed = -4,
            ItemFilesNotFound = -5,
            UpdateFailed = -6,
        }

        internal static string AuthUser = "";
        internal static string AuthPass = "";

        internal static string VersionFileRemote = "";
    }
}
