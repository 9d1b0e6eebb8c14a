/*
 * Holds the updater's settings and the install state of each version, and saves and loads them
 * with XmlSerializer. UpdaterConfig is the root element, and each VersionStatus is written as a
 * Version element carrying its values as attributes. The filename loader falls back to defaults on
 * any read error and writes those defaults back to the file.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;


namespace SymeZa
{
    [XmlType(TypeName = ("Version"))]
    public class VersionStatus
    {
        [XmlAttribute]
        public string Name { get; set; } = "";

        [XmlAttribute]
        public bool ShouldBeInstalled { get; set; }

        [XmlAttribute]
        public bool IsInstalled { get; set; } = false;

        [XmlAttribute]
        public bool AutoStart { get; set; } = false;

        [XmlAttribute]
        public string ExecutablePath { get; set; } = "";

        [XmlAttribute]
        public bool HasExecutable { get; set; } = false;

        [XmlAttribute]
        public string Language { get; set; } = "";   
    }


   

    [XmlRoot("UpdaterConfig")]
    public class UpdaterConfig
    {

        public string Language { get; set; } = "";
        public bool UpdaterUpdatingEnabled {get; set;} = true;
        public bool AutoStartEnabled {get; set;} = false;

        public string Name { get; set; } = "";
        public string Email { get; set; } = "";
        public string Telephone { get; set; } = "";

        public bool PrivacyPermissionGranted { get; set; } = false;
        public bool PrivacyPermissionShown { get; set; } = false;


        public List<VersionStatus> Versions { get; set; } = new List<VersionStatus>();

        // Update URLs; Update_Primary ("web" or "ftp") and the hosts are read from the file when it holds them
        [DefaultValue( "web" )]
        public string Update_Primary = "web";
        /// <summary>
        /// XmlSerializer omits a field whose value equals its DefaultValue, so these hosts are
        /// written only after they change. When an element is absent on load, the initializer value
        /// stays.
        /// </summary>
        [DefaultValue( "updates.example:79" )]
        public string Update_URL_FTP = "updates.example:79";
        /// <summary>
        /// XmlIgnore keeps the FTP credentials and the folder out of the file in both directions,
        /// so loading never changes them from these initial values.
        /// </summary>
        [XmlIgnore]
        public string Update_Username_FTP = "FTP_USERNAME";
        [XmlIgnore]
        public string Update_Password_FTP = "FTP_PASSWORD";

        [DefaultValue( "http://updater.example" )]
        public string Update_URL_WEB = "http://updater.example";
        [XmlIgnore]
        public string Update_URL_FOLDER = "stable";



        public void SerializeToXML( XmlWriter writer )
        {
            var serializer = new XmlSerializer( typeof( UpdaterConfig ) );
            var ns = new XmlSerializerNamespaces( );
            // Mapping the empty prefix to the empty namespace stops the serializer from adding xsi
            // and xsd declarations to the root element.
            ns.Add( "", "" );
            serializer.Serialize( writer, this, ns );
        

        }

        public void SerializeToXML( string filename )
        {
            var serializer = new XmlSerializer( typeof( UpdaterConfig ) );
            var ns = new XmlSerializerNamespaces( );
            ns.Add( "", "" );
            using ( TextWriter writer = new StreamWriter( filename ) )
            {
                serializer.Serialize( writer, this, ns );
            }
        }


        /// <summary>
        /// Any deserialization error yields a fresh default config; nothing is logged or rethrown.
        /// </summary>
        public static UpdaterConfig DeserializeFromXML( XmlReader reader )
        {
            try
            {
                var serializer = new XmlSerializer( typeof( UpdaterConfig ) );
                return ( UpdaterConfig )serializer.Deserialize( reader );
            }
            catch ( Exception )
            {
                return new UpdaterConfig( );
            }
        }

        /// <summary>
        /// A missing or unreadable file is replaced: defaults are built, the folder is created, and
        /// the defaults are written to filename before being returned. Errors from that recovery,
        /// such as an unwritable folder, propagate to the caller.
        /// </summary>
        public static UpdaterConfig DeserializeFromXML( string filename )
        {
            try
            {
                var serializer = new XmlSerializer( typeof( UpdaterConfig ) );

                using ( TextReader reader = new StreamReader( filename ) )
                {                
                    return ( UpdaterConfig )serializer.Deserialize( reader );
                }
            }
            catch ( Exception )
            {

                var Config = new UpdaterConfig( );
                Directory.CreateDirectory( Path.GetDirectoryName( filename ) );
                Config.SerializeToXML( filename );
                return Config;
                
            }
        }


    }

}
