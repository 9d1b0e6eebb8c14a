/*
 * Fetches update data from an FTP server with the edtFTPnet client. DownloadUpdateInfoAsync
 * connects, copies the server's News folder into the install folder, then reads versionlist.xml
 * into an XmlDocument. DownloadUpdatesAsync downloads each listed file, decodes it with Encryptor
 * and writes it under SymeZaApp.BaseDir. Each call opens its own connection and quits it in a
 * finally block. Local paths are checked by EnsureInsideBaseDir before files are written, and
 * failures are logged through the SymeZaApp passed in rather than thrown.
 */
using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using EnterpriseDT.Net.Ftp;
using Item.Logger;


namespace SymeZa
{
    public class UpdateSource_FTP : IUpdateSource
    {
        public event Action<UpdateProgress> DownloadProgress;

        public string Name { get; private set; } = "FTP";
        public string UpdateURL { get { return "ftp://" + FTP_Server_IP +":"+ FTP_Server_Port; } }

        string FTP_Server_IP;
        int FTP_Server_Port;
        string FTP_Server_User;
        string FTP_Server_Password;

        SymeZaApp Log;        

        /// <summary>
        /// Static, so all instances share it; it is reset before each News walk, and DownloadFolder
        /// raises it to the newest LastModified it sees.
        /// </summary>
        static DateTime FreshestTime;

       


        public UpdateSource_FTP(SymeZaApp _Log, string IP, int Port, string _User, string _Password )
        {
            FTP_Server_IP = IP;
            FTP_Server_Port = Port;
            FTP_Server_User = _User;
            FTP_Server_Password = _Password;
            Log = _Log;

            if (FTP_Server_IP == "localhost")
                FTP_Server_IP = "127.0.0.1";
        }

        public async Task<bool> DownloadUpdatesAsync( List<string> UpdateList )
        {
            bool Result = await TaskConverter.ToTaskAsync( ( ) => DownloadUpdates( UpdateList ) );

            return Result;
        }

        public async Task<XmlDocument> DownloadUpdateInfoAsync( )
        {
            XmlDocument Result = await TaskConverter.ToTaskAsync( ( ) => DownloadUpdateInfo( ) );

            return Result;
        }

        /// <summary>
        /// Returns the parsed versionlist.xml or null. A failed connect, login or version-list
        /// fetch returns null. A failure while copying News is only logged, so the version list is
        /// still fetched.
        /// </summary>
        private XmlDocument DownloadUpdateInfo( )
        {
            FTPClient conn = null;

            try
            {                
                conn = new FTPClient( );
                conn.RemoteHost = FTP_Server_IP;
                conn.ControlPort = FTP_Server_Port;
                // Keeps the target stream open after Get, so the MemoryStream can be rewound and
                // read; in DownloadUpdates, this also lets it be reused for the next file.
                conn.CloseStreamsAfterTransfer = false;
                conn.Timeout = 3000;


                try
                {
                    conn.Connect( );
                    conn.Login( FTP_Server_User, FTP_Server_Password );
                    conn.ConnectMode = FTPConnectMode.PASV;
                    conn.TransferType = FTPTransferType.BINARY;
                }
                catch ( Exception ex )
                {
                    Log.LogEvent( "FTP failure. Exception: " + ex.Message, true, LogType.Error, ex );
                    return null;
                }


    

                try
                {
                    FreshestTime = DateTime.MinValue;
                    DownloadFolder( conn, "News" );

                    // If the value is still MinValue, no News file with a later timestamp was
                    // downloaded, so nothing is logged.
                    if ( FreshestTime > DateTime.MinValue )
                    {
                        Log.LogEvent( "News update '" + FreshestTime.ToUniversalTime( ).ToString( "dd.MM.yyyy HH.mmZ" ) + "' downloaded.",true, LogType.Info );
                    
                    }
                    
                }
                catch ( Exception ex )
                {
                    Log.LogEvent( "FTP failure. Exception: " + ex.Message, true, LogType.Error, ex );

                }

                using ( MemoryStream memoryStream = new MemoryStream( 2000000 ) )
                {

                    try
                    {
                        conn.Get( memoryStream, "versionlist.xml" );
                    }
                    catch ( Exception ex )
                    {
                        Log.LogEvent( "FTP failure. Exception: " + ex.Message, true, LogType.Error, ex );
                        return null;
                    }

                    // Get leaves the position at the end of the data; without rewinding, Load
                    // would find nothing to read.
                    memoryStream.Position = 0;

                    var doc = new XmlDocument( );
                    // With no resolver, external DTDs and entities named in the downloaded XML are
                    // not fetched.
                    doc.XmlResolver = null;
                    doc.Load( memoryStream );

                    return doc;
                }
            }
            catch ( Exception ex)
            {
                Log.LogEvent( "Unable to get remote filelist: " + ex.Message, true, LogType.Error, ex );
            }
            finally
            {
                // Runs on every exit, including the early returns above, so the session is closed
                // whenever the control connection is still up.
                if ( conn != null && conn.Connected )
                {
                    conn.Quit( );
                }
            }

            return null;
        }

        /// <summary>
        /// Downloads each path in UpdateList over one connection. Returns true only if login
        /// succeeded and no file failed; an empty list gives true. Files that were written are
        /// removed from UpdateList, so on return it holds only the failures, ready for a retry.
        /// </summary>
        private bool DownloadUpdates( List<string> UpdateList )
        {
            FTPClient conn = null;

            int Fails = 0;

            try
            {
                conn = new FTPClient();
                conn.RemoteHost = FTP_Server_IP;
                conn.ControlPort = FTP_Server_Port;
                conn.CloseStreamsAfterTransfer = false;
                conn.Timeout = 3000;


                try
                {
                    conn.Connect( );
                    conn.Login( FTP_Server_User, FTP_Server_Password );
                    conn.ConnectMode = FTPConnectMode.PASV;
                    conn.TransferType = FTPTransferType.BINARY;
                }
                catch ( Exception ex )
                {
                    Log.LogEvent( "FTP failure. Exception: " + ex.Message, true, LogType.Error, ex );
                    return false;
                }


                int Count = 0;
                int Total = UpdateList.Count;

                using ( var memoryStream = new MemoryStream( 20000000 ) )
                {
                    List<string> DownloadedFiles = new List<string>();


                    foreach ( string file in UpdateList )
                    {
                        try
                        {
                            // Both the server name and the local name without
                            // SymeZaApp.FakeFileEnding must resolve under BaseDir. A path whose
                            // '..' segments lead outside throws before any transfer.
                            EnsureInsideBaseDir( SymeZaApp.BaseDir + file );
                            EnsureInsideBaseDir( SymeZaApp.BaseDir + file.Replace( SymeZaApp.FakeFileEnding, "" ) );

                            // One buffer serves every file. Truncating it first keeps a shorter
                            // file from carrying over trailing bytes of the previous one.
                            memoryStream.SetLength( 0 );
                            conn.Get( memoryStream, file );
                            memoryStream.Position = 0;

                            // Count advances only after a successful transfer and before decoding,
                            // so Percentage is a 0 to 1 fraction of transfers. The 3rd of 4 files
                            // reports 0.75, and if any transfer fails, the last report stays below
                            // 1.
                            Count++;
                            DownloadProgress?.Invoke( new UpdateProgress() { Percentage = ( ( double ) Count / ( double ) Total ), Count = Count, Total = Total } );

                            string LocalDirectory = Path.GetDirectoryName( file );
                            if ( !Directory.Exists( SymeZaApp.BaseDir + LocalDirectory ) )
                            {
                                Directory.CreateDirectory( SymeZaApp.BaseDir + LocalDirectory );
                            }


                            string LocalFile = file.Replace( SymeZaApp.FakeFileEnding, "" );


                            // The first 7 bytes go to the decoder as a header, the next Length -
                            // 15 bytes are the payload, and the last 8 are left unread. A 100-byte
                            // download gives 85 payload bytes, bytes 7 to 91. A download under 15
                            // bytes makes the array size negative and throws, which the catch
                            // below counts as a failure.
                            var ObfuscationHeader = new byte[7];
                            memoryStream.Read( ObfuscationHeader, 0, 7 );

                            // Decode before the local file is opened, so that a corrupt download leaves it as it is.
                            var FileData = new byte[ memoryStream.Length - 15 ];
                            var bytesRead = memoryStream.Read( FileData, 0, FileData.Length );

                            var Result = Encryptor.DeobfuscateDataStream<AesManaged>( FileData, ObfuscationHeader );
                            if ( Result == null )
                                throw new InvalidDataException( "'" + file + "' could not be decoded." );

                            using ( var myFileStream = new FileStream( SymeZaApp.BaseDir + LocalFile, FileMode.Create, FileAccess.Write ) )
                            {
                                myFileStream.Write( Result, 0, Result.Length );
                            }

                            Log.LogEvent( Count.ToString().PadRight( 3 ) + ". '" + LocalFile + "' updated.", true, LogType.Info );

                            DownloadedFiles.Add( file );

                        }
                        catch ( Exception ex )
                        {
                            // A per-file failure is logged and counted, and the loop goes on with
                            // the next file.
                            Log.LogEvent( "Could not download '" + file+ "'. " + ex.Message, true, LogType.Error, ex );
                            Fails++;
                        }
                    }

                    // Removal waits until after the loop because changing a List while foreach
                    // enumerates it throws InvalidOperationException.
                    foreach ( var file in DownloadedFiles )
                        UpdateList.Remove( file );
                }
            }
            catch ( Exception ex )
            {
                Log.LogEvent( "Failed updating. " + ex.Message , true, LogType.Error, ex );
                
                return false;
            }
            finally
            {
                if ( conn != null && conn.Connected )
                {
                    conn.Quit( );
                }
            }

            if ( Fails > 0 )
                return false;



            return true;
        }




        /// <summary>
        /// Copies a server folder recursively. It lists the folder with DirDetails, creates the
        /// matching folder under BaseDir, recurses into subfolders by their server Path, and
        /// downloads each file to Base\name while raising FreshestTime. Any exception stops the
        /// walk and propagates to the caller.
        /// </summary>
        private void DownloadFolder( FTPClient conn, string Folder )
        {
            string Base = SymeZaApp.BaseDir + "\\" + Folder;
            EnsureInsideBaseDir( Base );

            FTPFile[] files = conn.DirDetails( Folder );

            if ( !Directory.Exists( Base ) )
            {
                Directory.CreateDirectory( Base );

            }

            foreach ( FTPFile ft in files )
            {
                if ( ft.Dir )
                {
                    DownloadFolder( conn, ft.Path );
                }
                else
                {
                    EnsureInsideBaseDir( Base + "\\" + ft.Name );
                    conn.Get( Base + "\\" + ft.Name, ft.Path);

                    if ( ft.LastModified > FreshestTime )
                        FreshestTime = ft.LastModified;
                }
            }


        }

        /// <summary>
        /// Throws InvalidDataException unless path resolves inside SymeZaApp.BaseDir, or inside the
        /// current directory when BaseDir is null or empty. The trailing separator makes the prefix
        /// test exact: with base C:\App\, C:\AppData\x is rejected and C:\App\x is accepted. The
        /// comparison ignores case.
        /// </summary>
        private static void EnsureInsideBaseDir( string path )
        {
            string baseDir = Path.GetFullPath( string.IsNullOrEmpty( SymeZaApp.BaseDir ) ? "." : SymeZaApp.BaseDir );
            if ( !baseDir.EndsWith( Path.DirectorySeparatorChar.ToString( ) ) )
                baseDir += Path.DirectorySeparatorChar;

            if ( !Path.GetFullPath( path ).StartsWith( baseDir, StringComparison.OrdinalIgnoreCase ) )
                throw new InvalidDataException( "'" + path + "' lies outside the installation folder." );
        }


    }
}
