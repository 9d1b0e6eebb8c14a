// Stand-in for the interop assembly of the Windows Script Host object model (IWshRuntimeLibrary): the shortcut interfaces
// SymeZa's App uses. They are plain interfaces, not the COM type library's, so on Windows the cast of the WScript.Shell
// object fails and App logs "CreateShortcutOnDesktop Exception"; a COM reference to the type library restores the shortcut.
namespace IWshRuntimeLibrary
{
	public interface WshShell
	{
		object CreateShortcut(string PathLink);
	}

	public interface IWshShortcut
	{
		string Description { get; set; }
		string IconLocation { get; set; }
		string WorkingDirectory { get; set; }
		string TargetPath { get; set; }
		void Save();
	}
}
