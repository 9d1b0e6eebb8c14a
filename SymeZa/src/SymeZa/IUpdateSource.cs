using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;

namespace SymeZa
{
    /// <summary>
    /// A server the updater fetches the version list and the update files from (UpdateSource_WEB, UpdateSource_FTP).
    /// </summary>
    public interface IUpdateSource
    {
        event Action<UpdateProgress> DownloadProgress;

        string Name { get; }

        string UpdateURL { get; }

        Task<bool> DownloadUpdatesAsync( List<string> UpdateList );

        Task<XmlDocument> DownloadUpdateInfoAsync( );
    }
}
