/*
 * The assembly attribute makes log4net configure itself from logger.xml and reload it on change,
 * and LogType lists severity levels.
 */
using Item.Ralvitia.ObjectService.Logger;
using System.Diagnostics;
using System.Xml.XPath;

[assembly: log4net.Config.XmlConfigurator(ConfigFile = "logger.xml", Watch = true)]

namespace Item.Ralvitia.ObjectService.Logger
{
    public enum LogType
    {
        Debug,
        Info,
        Success,
        Warn,
        Error,
        Fatal
    }

}
