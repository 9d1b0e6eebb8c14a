/*
 * Fetches update data over HTTP with WebClient, behind the same interface as the FTP source but
 * without the News folder step. DownloadUpdateInfoAsync reads RootWebURL/versionlist.xml into an
 * XmlDocument. DownloadUpdatesAsync downloads RootWebURL/path for each listed file, decodes it
 * with Encryptor, and writes it under SymeZaApp.BaseDir after an EnsureInsideBaseDir check. Errors
 * are logged through the SymeZaApp passed in and reported as null or false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Threading.Tasks;
using System.IO;
using System.Security.Cryptography;
using Item.Logger;

namespace SymeZa
{
    public class UpdateSource_WEB : IUpdateSource
    {
        public event Action<UpdateProgress> DownloadProgress;

        public string Name { get; private set; } = "WEB";
        public string UpdateURL { get { return RootWebURL; } }

        string RootWebURL;

        SymeZaApp Log;
        

        public UpdateSource_WEB(SymeZaApp _Log, string URL)
        {
            RootWebURL = URL;
            Log = _Log;
        }

        public async Task<bool> DownloadUpdatesAsync(List<string> UpdateList)
        {
            bool Result =await TaskConverter.ToTaskAsync(() => DownloadUpdates( UpdateList ));

            return Result;
        }

        public async Task<XmlDocument> DownloadUpdateInfoAsync()
        {
            XmlDocument Result = await TaskConverter.ToTaskAsync(() => DownloadUpdateInfo());

            return Result;
        }

        /// <summary>
        /// Returns null when the download fails. A parse error is caught by the outer handler,
        /// logged, and also gives null.
        /// </summary>
        private XmlDocument DownloadUpdateInfo()
        {
            try
            {
                using (var client = new WebClient())
                using (var memoryStream = new MemoryStream(2000000))
                {

                    try
                    {
                        // The URL is RootWebURL plus "/versionlist.xml", so a RootWebURL ending in
                        // '/' produces a double slash.
                        byte[] bytes = client.DownloadData(RootWebURL + "/versionlist.xml");
                        memoryStream.Write(bytes, 0, bytes.Length);
                    }
                    catch (Exception ex)
                    {
                        Log.LogEvent("WEB failure. Exception: " + ex.Message, true, LogType.Error, ex);
                        return null;
                    }

                    // Write leaves the position at the end, and rewinding lets Load start at the
                    // first byte. With no resolver, external references in the XML are not
                    // fetched.
                    memoryStream.Position = 0;
                    var doc = new XmlDocument( );
                    doc.XmlResolver = null;
                    doc.Load(memoryStream);

                    return doc;
                }


            }
            catch (Exception ex)
            {
                Log.LogEvent("Unable to get remote filelist: " + ex.Message, true, LogType.Error, ex);
            }

            return null;
        }

        /// <summary>
        /// Returns true only when every file succeeds; an empty list gives true. Paths that were
        /// written are removed from UpdateList, leaving only the failures for the caller.
        /// </summary>
        private bool DownloadUpdates( List<string> UpdateList )
        {
            int Fails = 0;
            try
            {
                using ( var client = new WebClient( ) )
                {
                    int Count = 0;
                    int Total = UpdateList.Count;

                    // Allocated once and overwritten with each file's first 7 bytes.
                    var ObfuscationHeader = new byte[ 7 ];

                    List<string> DownloadedFiles = new List<string>( );


                    foreach ( string file in UpdateList )
                    {
                        try
                        {
                            EnsureInsideBaseDir( SymeZaApp.BaseDir + file );
                            EnsureInsideBaseDir( SymeZaApp.BaseDir + file.Replace( SymeZaApp.FakeFileEnding, "" ) );

                            // DecryptedData holds the raw response. The first 7 bytes become the
                            // header, and the payload is everything after them except the last 8,
                            // so a 100-byte response gives 85 bytes. A response shorter than 15
                            // bytes throws here and counts as a failure.
                            byte[] DecryptedData = client.DownloadData( RootWebURL+"/"+file);
                            Buffer.BlockCopy( DecryptedData, 0, ObfuscationHeader, 0, 7 );
                            byte[] EncryptedData = new byte[ DecryptedData.Length - 15 ];
                            Buffer.BlockCopy( DecryptedData, 7, EncryptedData, 0, EncryptedData.Length );


                            // Progress counts completed downloads before decoding. The 2nd of 5
                            // files reports 0.4, and failed downloads never advance it.
                            Count++;
                            DownloadProgress?.Invoke( new UpdateProgress( ) { Percentage = ( ( double ) Count / ( double ) Total ), Count = Count, Total = Total } );

                            string LocalDirectory = Path.GetDirectoryName( file );
                            if ( !Directory.Exists( SymeZaApp.BaseDir + LocalDirectory ) )
                            {
                                Directory.CreateDirectory( SymeZaApp.BaseDir + LocalDirectory );
                            }


                            string LocalFile = file.Replace( SymeZaApp.FakeFileEnding, "" );                            

                            // Decode before the local file is opened, so that a corrupt download leaves it as it is.
                            var Result = Encryptor.DeobfuscateDataStream<AesManaged>( EncryptedData, ObfuscationHeader );
                            if ( Result == null )
                                throw new InvalidDataException( "'" + file + "' could not be decoded." );

                            // The variable named memoryStream is a FileStream, and FileMode.Create
                            // replaces any existing file.
                            using ( var memoryStream = new FileStream( SymeZaApp.BaseDir + LocalFile, FileMode.Create, FileAccess.Write) )
                            {
                                memoryStream.Write( Result, 0, Result.Length );
                            }

                            Log.LogEvent( Count.ToString( ).PadRight( 3 ) + ". '" + LocalFile + "' updated.", true, LogType.Info );

                            DownloadedFiles.Add( file );

                        }
                        catch ( Exception ex )
                        {
                            // A failed file is logged and counted, and the loop continues with the
                            // next one.
                            Log.LogEvent( "Could not download '" + file + "'. " + ex.Message, true, LogType.Error, ex );
                            Fails++;
                        }
                    }

                    // Removal happens after the loop because changing the list during foreach
                    // would throw.
                    foreach ( var file in DownloadedFiles )
                        UpdateList.Remove( file );
                }
            }
            catch ( Exception ex )
            {
                Log.LogEvent( "Failed updating. " + ex.Message, true, LogType.Error, ex);
             
                return false;
            }

            if ( Fails > 0 )
                return false;



            return true;
        }

        /// <summary>
        /// Throws InvalidDataException unless path resolves under BaseDir, or under the current
        /// directory when BaseDir is empty. The comparison ignores case and uses a trailing
        /// separator, so a sibling folder that shares the prefix is rejected.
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
