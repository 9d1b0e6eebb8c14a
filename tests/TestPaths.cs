using System;
using System.IO;
using System.Linq;

namespace item.FenriVo.Tests
{
    /// <summary>Finds the repository's build outputs from the test assembly's folder.</summary>
    internal static class TestPaths
    {
        internal static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "item.FenriVo.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>The newest file of that name below the folder (relative to the root).</summary>
        internal static string Built(string folder, string fileName) =>
            new DirectoryInfo(Path.Combine(Root, folder)).GetFiles(fileName, SearchOption.AllDirectories)
                .OrderByDescending(f => f.LastWriteTimeUtc).First().FullName;
    }
}
