/*
 * Runs the Loader under mono in a new temporary folder that also holds a copied DotNetZip.dll and
 * the recorder program copied in as item.FenriVo.exe, then reads the recorder's started.txt to see
 * which programs the Loader started and with what arguments. The constructor and Dispose both
 * delete the shared Updates folder, so every test starts without leftover updater zips. The
 * Collection attribute puts these tests in one xUnit collection, so they do not run in parallel
 * with each other. RunLoader first waits for the Loader to exit and then waits for the main
 * program's line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Xunit;

namespace item.FenriVo.Tests
{
    /// <summary>The Loader started under Mono as a user starts it, in a folder of its own.</summary>
    [Collection("Loader")]
    public class LoaderTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "loader-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Unlike _dir, this folder is machine-wide and not unique per test, which is why both the
        /// constructor and Dispose remove it.
        /// </summary>
        readonly string _updates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Sample Vendor Ltd", "item FenriVo", "Updates");

        public LoaderTests()
        {
            Directory.CreateDirectory(_dir);
            foreach (var file in new[] { "item.FenriVo.Loader.exe", "DotNetZip.dll" })
                File.Copy(Path.Combine(TestPaths.Root, "bin", file), Path.Combine(_dir, file));
            // When the Loader starts this copy, it appends "item.FenriVo.exe " and its arguments
            // to started.txt in _dir.
            File.Copy(TestPaths.Built("tests/Recorder/bin", "Recorder.exe"), Path.Combine(_dir, "item.FenriVo.exe"));
            if (Directory.Exists(_updates))
                Directory.Delete(_updates, true);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            if (Directory.Exists(_updates))
                Directory.Delete(_updates, true);
        }

        string[] RunLoader()
        {
            var start = new ProcessStartInfo("mono", "item.FenriVo.Loader.exe") { WorkingDirectory = _dir, UseShellExecute = false };
            using (var loader = Process.Start(start))
                Assert.True(loader.WaitForExit(60000), "the Loader did not exit");
            var record = Path.Combine(_dir, "started.txt");
            // Polls up to 300 times at 100 ms, about 30 seconds, because the main program may
            // write its line after the Loader has exited; if started.txt never appears, the read
            // below throws.
            for (int i = 0; i < 300 && !(File.Exists(record) && File.ReadAllText(record).Contains("item.FenriVo.exe")); i++)
                Thread.Sleep(100);
            return File.ReadAllLines(record);
        }

        [Fact]
        public void ExtractsTheUpdaterZipRunsTheUpdaterThenStartsTheMainProgram()
        {
            Directory.CreateDirectory(_updates);
            // The zip holds the recorder under the updater's name. The test expects it to be
            // extracted into _dir, to be started with the argument "Loader" before the main
            // program, and to leave neither this zip nor an Updater.zip behind.
            var zipPath = Path.Combine(_updates, "Updater_1.2.zip");
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                zip.CreateEntryFromFile(TestPaths.Built("tests/Recorder/bin", "Recorder.exe"), "item.FenriVo.Updater.exe");

            var started = RunLoader();

            Assert.Equal(new[] { "item.FenriVo.Updater.exe Loader", "item.FenriVo.exe " }, started);
            Assert.True(File.Exists(Path.Combine(_dir, "item.FenriVo.Updater.exe")));
            Assert.False(File.Exists(zipPath));
            Assert.False(File.Exists(Path.Combine(_dir, "Updater.zip")));
        }

        [Fact]
        public void WithoutAnUpdaterItStillStartsTheMainProgramAndMovesTempFiles()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "TempFiles"));
            File.WriteAllText(Path.Combine(_dir, "TempFiles", "new.dll"), "x");
            // For example, "/tmp/loader-abc-other" begins with "/tmp/loader-abc". The Loader must
            // end the sleep started from its own folder but not the one started from this folder.
            string sibling = _dir + "-other";                   // a folder whose path starts with the Loader's
            using (var inside = StartSleep(_dir))
            using (var outside = StartSleep(sibling))
            {
                try
                {
                    var started = RunLoader();

                    // With no zip, only the main program is started, with no arguments, and
                    // TempFiles/new.dll is moved up into _dir.
                    Assert.Equal(new[] { "item.FenriVo.exe " }, started);
                    Assert.True(File.Exists(Path.Combine(_dir, "new.dll")));
                    Assert.False(Directory.Exists(Path.Combine(_dir, "TempFiles")));
                    Assert.True(inside.HasExited);
                    Assert.False(outside.HasExited);
                }
                finally
                {
                    if (!outside.HasExited)
                        outside.Kill();
                    outside.WaitForExit();
                    // The sibling lies outside _dir, so Dispose would not remove it.
                    Directory.Delete(sibling, true);
                }
            }
        }

        static Process StartSleep(string folder)
        {
            Directory.CreateDirectory(folder);
            // The copy puts the running executable's path inside the given folder, which is what
            // tells the inside process from the outside one.
            File.Copy("/bin/sleep", Path.Combine(folder, "sleep"));
            return Process.Start(new ProcessStartInfo(Path.Combine(folder, "sleep"), "120") { UseShellExecute = false });
        }
    }
}
