using System;
using System.IO;

// Test helper: stands in for a program the Loader starts; records its file name and arguments in started.txt of its working folder.
static class Program
{
    static int Main(string[] args)
    {
        var name = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location);
        File.AppendAllText("started.txt", name + " " + string.Join(" ", args) + Environment.NewLine);
        return 0;
    }
}
