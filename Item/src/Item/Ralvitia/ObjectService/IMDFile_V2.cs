/*
 * Saves the application's current device and project state as an XML file and reads such a file
 * back into an object tree. The constructor that takes a service copies global values into nested
 * section objects: project text, filtered com objects, selected error-action entries, fixed
 * register entries, product numbers and position slots. SerializeCurrentStateToXML builds that
 * tree and passes it to SerializeToXML, which fills in default project text and writes the file.
 * DeserializeFromXML strips empty elements from the file text before XmlSerializer maps it onto
 * the same classes, so the element and attribute names here define the file format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Microsoft.Win32;

using Item.Ralvitia.ObjectService;
using Item.Ralvitia.ObjectService.Logger;

namespace Item.Ralvitia.ObjectService
{
    #region iMD/iMS-File Handling
    /// <summary>
    /// Root element of the file. The section fields below become child elements named after the
    /// fields (Project, Shared, iMD, iMS), because XmlRoot on a nested class only takes effect when
    /// that class is serialized on its own.
    /// </summary>
    [XmlRoot("iMDFile")]
    public class IMDFile_V2
    {
        #region ItemIMDFileSection
        #region Project Section
        /// <summary>
        /// Every value is kept as a string, so the serializer writes it verbatim and does no number
        /// or bool parsing on read. Fields left null are omitted from the output, while fields
        /// initialized to "" are written as empty elements that DeserializeFromXML later strips.
        /// </summary>
        [XmlRoot("Project")]
        public class ItemIMDParameterInfo
        {
            // Definition
            public String name = "";
            public String type;

            public String comment = "";
            public String mode;
            public String includeRackDriveUnits = "";
            public String includeToothBeltDriveUnits;
            public String includeChainDriveUnits = "";
            public String includeSpindleDriveUnits = "";
            public String includeMonophaseDevices;
            public String includeTriphaseDevices = "";
            public String levelOfPollution;
            public String requiredLifespan;
            public String exportLinearUnit = "";
            public String exportControl = "";
            public String exportMotor = "";
            public String exportTransmission = "";

            // LinearUnitMeasurement
            public String isDirty;
            public String repeatability;
            public String sledgeArrangement;
            public String linearUnitTilt;
            public String isDirectionOfTravelInverted;
            public String transmissionPosition;
            public String isTransmissionMounted;
            public String transmissionOrientation;
            public String isMotorMounted;
            public String motorOrientation;
            public String isPreParameterized;
            public String maintenanceHolePosition;
            public String hasMotorBrake;
            public String maximumStrokeLength;
            public String desiredStrokeLength = "";
            public String amount;
            public String dutyCycle;

            public String absoluteSpanningPath = "";
            public String relativeSpanningPath = "";
            public String linearUnitAccessory = "";
            public String controllerAccessory = "";

            // LinearUnitSelection
            public String isMotorSelected;
            public String isTransmissionSelected;
            public String isControllerSelected;
            public String isDriveSetSelected;
            public String isLimitSwitchSelected;
            public String isTempSensorSelected;

            // Selected Products
            public String idSelectedLinearUnit;
            public String idSelectedMotor;
            public String idSelectedTransmission;
            public String idSelectedController;
            public String idSelectedDriveSet;
            public String idSelectedLimitSwitch;
            public String idSelectedTempSensor;

            public String definedUnits = "";

            /// <summary>
            /// Created eagerly, so an object made by either constructor always has a DrivingProfile
            /// to write, even with no motions or loads.
            /// </summary>
            public ItemIMDDrivingProfile DrivingProfile = new ItemIMDDrivingProfile();
        }
        [XmlRoot("DrivingProfile")]
        public class ItemIMDDrivingProfile
        {
            public String travelRange;
            public String offsetReferencePoint;
            public String motionColumns;
            public String loadColumns;
            public String isValid;
            public String definedUnits = "";

            /// <summary>
            /// XmlElement flattens the list: each motion is written as a repeated
            /// DrivingProfileMotions element directly inside DrivingProfile, with no wrapper
            /// element.
            /// </summary>
            [XmlElement("DrivingProfileMotions")]
            public List<ItemIMDDrivingProfileMotion> DrivingProfileMotions = new List<ItemIMDDrivingProfileMotion>();
            /// <summary>
            /// Flattened the same way; each load element is named DrivingProfileLoads, whatever
            /// XmlRoot says on the load class.
            /// </summary>
            [XmlElement("DrivingProfileLoads")]
            public List<ItemIMDDrivingProfileLoad> DrivingProfileLoads = new List<ItemIMDDrivingProfileLoad>();
        }
        [XmlRoot("DrivingProfileMotion")]
        public class ItemIMDDrivingProfileMotion
        {
            public String number;
            public String name = "";

            public String startPosition;
            public String targetPosition;
            public String relativeMovement;
            public String totalDistance;
            public String duration;
            public String initialVelocity;
            public String finalVelocity;
            public String maxVelocity;
            public String acceleration;
            public String jerk;

            public String type;
            public String isRelative;
            public String isRelativeMovementSet;
            public String isTargetPositionSet;
            public String isFinalVelocitySet;
            public String isMaxVelocitySet;
            public String isAccelerationSet;
            public String isDurationSet;
            public String isJerkSet;
            public String isJerkInPercentage;
            public String jerkInPercentage;
            public String hasChangeOfDirection;
            public String idLoad;
        }
        [XmlRoot("DrivingProfileLoads")]
        public class ItemIMDDrivingProfileLoad
        {
            public String id;
            public String name = "";

            public String weight;
            public String offsetX;
            public String offsetY;
            public String offsetZ;

            public String forceX;
            public String offsetYToForceX;
            public String offsetZToForceX;

            public String forceY;
            public String offsetXToForceY;
            public String offsetZToForceY;

            public String forceZ;
            public String offsetXToForceZ;
            public String offsetYToForceZ;
        }
        #endregion

        [XmlRoot("iMD")]
        public class ItemIMDFileSection
        {
            public ItemIMDParameterInfo Project = new ItemIMDParameterInfo();
        }
        #endregion

        #region ItemIMSFileSection
        #region ComObjectInfo
        /// <summary>
        /// XmlType sets the item element name inside the ComObjects list, so entries appear as
        /// ComObject elements carrying ID, Name and Value as attributes.
        /// </summary>
        [XmlType(TypeName = "ComObject")]
        public class ComObjectInfo
        {
            [XmlAttribute]
            public Int32 ID;
            [XmlAttribute]
            public String Name;
            [XmlAttribute]
            public String Value;

            /// <summary>
            /// Copies one com object into its file form: the ID as a number, Name as the ID's
            /// string form, and Value as the text returned by GetString.
            /// </summary>
            public static ComObjectInfo CreateFromComObject(ComObject Data)
            {
                ComObjectInfo clone = new ComObjectInfo()
                {
                    ID = (Int32)Data.ID,
                    Name = Data.ID.ToString(),
                    Value = Data.GetString()
                };
                return clone;
            }
        }
        /// <summary>
        /// Written as Register elements under RegisterWriter, with every field as an attribute.
        /// Index, SubIndex and DataSize are bounded by their Int16 and Byte types, so SubIndex and
        /// DataSize range from 0 to 255.
        /// </summary>
        [XmlType(TypeName = "Register")]
        public class ComObjectGeneric
        {
            [XmlAttribute]
            public String Name;
            [XmlAttribute]
            public Int32 RegisterType;
            [XmlAttribute]
            public Int16 Index;
            [XmlAttribute]
            public Byte SubIndex;
            [XmlAttribute]
            public Byte DataSize;
            [XmlAttribute]
            public Int32 Value;
        }
        #endregion

        #region ComObjectArrayInfo
        [XmlType(TypeName = "ComObjectArray")]
        public class ComObjectArrayInfo
        {
            [XmlAttribute]
            public Int32 IndexID;
            [XmlAttribute]
            public Int32 ID;
            [XmlAttribute]
            public String Name;
            [XmlAttribute]
            public Int32 Index;
            [XmlAttribute]
            public String Value;

            /// <summary>
            /// Works like ComObjectInfo.CreateFromComObject but also records the array slot;
            /// _IndexID and _Index are stored as given, without checks.
            /// </summary>
            public static ComObjectArrayInfo CreateFromComObject(Int32 _IndexID, Int32 _Index, ComObject Data)
            {
                ComObjectArrayInfo clone = new ComObjectArrayInfo()
                {
                    ID = (Int32)Data.ID,
                    Name = Data.ID.ToString(),
                    Value = Data.GetString(),

                    Index = _Index,
                    IndexID = _IndexID
                };
                return clone;
            }
        }
        #endregion

        /// <summary>
        /// These lists have no XmlElement, so each is written inside a wrapper named after the
        /// field (ComObjects, ComObjectArrays, RegisterWriter). The items inside take the XmlType
        /// name of their class.
        /// </summary>
        [XmlRoot("iMS")]
        public class ItemIMSFileSection
        {
            public List<ComObjectInfo> ComObjects = new List<ComObjectInfo>();
            public List<ComObjectArrayInfo> ComObjectArrays = new List<ComObjectArrayInfo>();
            public List<ComObjectGeneric> RegisterWriter = new List<ComObjectGeneric>();
        }
        #endregion

        #region Root-Class
        // File Format Version Variable
        [XmlAttribute]
        public Int32 FileVersion;
        [XmlAttribute]
        public String FileWriter = "";
        [XmlAttribute]
        public String FileDate = "";

        #region Project File Section
        [XmlRoot("Project")]
        public class ItemIMDProjectSection
        {
            public String name = "";
            public String comment = "";
        }
        #endregion

        #region Shared File Section
        [XmlRoot("ApplicationParameters")]
        public class ItemApplicationParametersInfo
        {
            public Int32 ProductNumber_LinearUnit;
            public Int32 ProductNumber_Gearbox;
            public Int32 ProductNumber_Motor;
            public Int32 ProductNumber_TempSensor;
            public Int32 ProductNumber_LimitSwitch;
            public Int32 TransmissionPosition;
            public Double OffsetReferencePoint;
        }
        [XmlRoot("Shared")]
        public class ItemSharedFileSection 
        {
            public ItemApplicationParametersInfo ApplicationParameters = new ItemApplicationParametersInfo();

            /// <summary>
            /// Filled from SGlobals.PositionData in slot order; the constructor decides which slots
            /// are left out.
            /// </summary>
            public List<PositionInfo> Positions = new List<PositionInfo>();
        }
        #endregion

        public ItemIMDProjectSection Project = new ItemIMDProjectSection();


        public ItemSharedFileSection Shared = new ItemSharedFileSection();

        public ItemIMDFileSection iMD = new ItemIMDFileSection();

        public ItemIMSFileSection iMS = new ItemIMSFileSection();

        #endregion

        #region Constructor and Generator
        /// <summary>
        /// Parameterless form that XmlSerializer uses when reading. It stamps version 2, the writer
        /// text and the current UTC time, and the file's own attributes then overwrite these when
        /// present.
        /// </summary>
        public IMDFile_V2()
        {
            FileVersion = 2;
            FileWriter = "FenriVo " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Day-first UTC text. In a custom format ':' is the culture's time separator, so the
            // output can vary with the current culture.
            FileDate = DateTime.UtcNow.ToString("dd.MM.yyyy HH:mm:ss");
        }
        /// <summary>
        /// Builds a snapshot of global state. If the project name or comment is blank, the ""
        /// defaults stay, and SerializeToXML replaces them later.
        /// </summary>
        public IMDFile_V2(ObjectService Service)
        {
            FileVersion = 2;
            FileWriter = "FenriVo " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            FileDate = DateTime.UtcNow.ToString("dd.MM.yyyy HH:mm:ss");


            if (!String.IsNullOrWhiteSpace(SGlobals.App.ProjectName))
            {
                Project.name = SGlobals.App.ProjectName;
            }
            if (!String.IsNullOrWhiteSpace(SGlobals.App.ProjectComment))
            {
                Project.comment = SGlobals.App.ProjectComment;
            }

            // Sorting by numeric ID keeps the output order stable whatever order the collection
            // yields its values. Only entries that pass every flag, unit-type and index test below
            // are exported.
            foreach (ComObject Data in SGlobals.KOList.Values.OrderBy(x => (Int32)x.ID))
            {
                if (!Data.HasFlag(ComStatusFlags.ISPART) &&
                    !Data.HasFlag(ComStatusFlags.ISARRAY) &&
                    !Data.HasFlag(ComStatusFlags.POINTER) &&
                    !Data.HasFlag(ComStatusFlags.NOREAD) &&
                    !Data.HasFlag(ComStatusFlags.NOWRITE) &&
                    !Data.HasFlag(ComStatusFlags.READONLY) &&
                    !Data.HasFlag(ComStatusFlags.WRITEONLY) &&
                    !Data.HasFlag(ComStatusFlags.VOLATILE) &&
                    Data.UnitType != ComUnitType.POSL &&
                    Data.Index != 0 // SIIMode Fix
                    )
                {
                    iMS.ComObjects.Add(ComObjectInfo.CreateFromComObject(Data));
                }

            }

            // Only these indexes of the error-action array are exported.
            List<Int32> ErrorActionIndexes = new List<Int32>()
            {
                2, 3, 4, 8, 10, 11, 12, 17, 18, 31, 40, 43
            };
            // Scanning 0 to 95 and testing membership emits entries in ascending index order and
            // would drop any listed index of 96 or more. All twelve listed values are below 96, so
            // twelve entries result. For I = 2 the entry gets IndexID 140, Index 2, ID 141 and the
            // text returned for that slot.
            for (int I = 0; I < 96; I++)
            {
                if (ErrorActionIndexes.Contains(I))
                {
                    // The text comes from the app per index rather than from a ComObject, so the
                    // array entry is built directly instead of through CreateFromComObject.
                    String ActionText = SGlobals.App.GetComObjectText(ComObjectType.ERRORACTIONINDEX, I, ComObjectType.ERRORACTION);
                    iMS.ComObjectArrays.Add(new ComObjectArrayInfo()
                    {
                        IndexID = 140,
                        Index = (Int32)I,

                        ID = 141,
                        Value = ActionText.ToString(),
                        Name = ComObjectType.ERRORACTION.ToString()
                    });
                }
            }


            // These two register entries are appended on every export, independent of device
            // state.
            iMS.RegisterWriter.Add(new ComObjectGeneric() { 
                Name = "SomeRegister", RegisterType = 0,
                Index = 0x0F, SubIndex = 1, DataSize = 0x20, Value = 123456789
            });
            iMS.RegisterWriter.Add(new ComObjectGeneric()
            {
                Name = "AnotherRegister", RegisterType = 0,
                Index = 0x0F, SubIndex = 1, DataSize = 0x20, Value = 123456789
            });


            // Any exception thrown while reading these values propagates to
            // SerializeCurrentStateToXML, which logs it and returns the write-failure code.
            Shared.ApplicationParameters.ProductNumber_Gearbox = SGlobals.KOList[ComObjectType.PRODNOGEARBOX].Value;
            Shared.ApplicationParameters.ProductNumber_LinearUnit = SGlobals.KOList[ComObjectType.PRODNOLINEARUNIT].Value;
            Shared.ApplicationParameters.ProductNumber_Motor = SGlobals.KOList[ComObjectType.PRODNOMOTOR].Value;
            Shared.ApplicationParameters.ProductNumber_LimitSwitch = SGlobals.KOList[ComObjectType.PRODNOLIMITSWITCH].Value;
            Shared.ApplicationParameters.TransmissionPosition = SGlobals.KOList[ComObjectType.TRANSMISSIONPOSITION].Value;
            Shared.ApplicationParameters.OffsetReferencePoint = SGlobals.App.GetComObjectValue<Double>(ComObjectType.OFFSETREFPOSH);

            // Slot 0 is always kept. Slots 1 to 255 are skipped when Successor, Endpos and
            // Controlword are all zero. Skipped slots leave no gap, so list position can differ
            // from slot number: if slots 1 and 2 are empty, slot 3 becomes the second entry.
            for (int I = 0; I < 256; I++)
            {
                PositionInfo Data = SGlobals.PositionData[I];
                if (I > 0)
                {
                    if (Data.Successor == 0 &&
                        Data.Endpos == 0 &&
                        (Int32)Data.Controlword == 0)
                    {
                        continue;
                    }
                }
                Shared.Positions.Add(Data);
            }
            // Slots 256 through 267 inclusive, twelve entries, are always appended after the
            // filtered range, whatever their content.
            for (int I = 256; I <= 267; I++)
            {
                PositionInfo Data = SGlobals.PositionData[I];
                Shared.Positions.Add(Data);
            }
        }
        #endregion

        #region Serializer and Deserializer
        /// <summary>
        /// Fills in default project text only when it is blank, which changes this object, then
        /// writes the whole tree. StreamWriter creates the file or overwrites an existing one.
        /// </summary>
        void SerializeToXML(String filename)
        {
            XmlSerializer x = new XmlSerializer(typeof(IMDFile_V2));


            // Registering the empty prefix with an empty namespace stops XmlSerializer from adding
            // the xsi and xsd namespace declarations to the root element.
            XmlSerializerNamespaces n = new XmlSerializerNamespaces();
            n.Add("", "");


            if (String.IsNullOrWhiteSpace(this.Project.name))
            {
                this.Project.name = "FenriVo Project";
            }
            // Only the last path segment goes into the comment; for "out/demo.ims" the comment
            // names 'demo.ims'.
            String FileName = Path.GetFileName(filename);

            if (String.IsNullOrWhiteSpace(this.Project.comment))
            {
                this.Project.comment = "FenriVo Auto Generated. File: '" + FileName + "'.";
            }

            using (TextWriter writer = new StreamWriter(filename))
            {
                x.Serialize(writer, this, n);
            }
        }
        /// <summary>
        /// Returns OK together with the parsed tree. On any exception (missing file, malformed XML,
        /// or a value that does not fit a field type) it logs the error, sets NewData to null and
        /// returns the bad-format code, so callers must check the code before using NewData.
        /// </summary>
        internal static LogErrorCodes DeserializeFromXML(String filename, out IMDFile_V2 NewData)
        {
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(IMDFile_V2));

                using (TextReader reader = new StreamReader(filename))
                {
                    String ReadStream = reader.ReadToEnd();

                    // Removes self-closing elements such as <comment /> that start with a letter
                    // and contain none of ( ) < > . or a quote, so elements carrying quoted
                    // attributes are kept. Because < and > are excluded, a match cannot span more
                    // than one tag.
                    String OutputStream = Regex.Replace(ReadStream, @"<[a-zA-Z].[^(><.\"")]+/>", new MatchEvaluator(RemoveText));
                    // Does the same for an empty open/close pair such as <comment></comment>.
                    // Removed elements are absent from the text, so the deserializer leaves those
                    // members at their initializer values instead of reading empty text.
                    OutputStream = Regex.Replace(OutputStream, @"<[a-zA-Z].[^(><.\"")]+></[a-zA-Z].[^(><.\"")]+>", new MatchEvaluator(RemoveText));

                    // Re-encoded as UTF-8 bytes so the serializer reads the edited text rather
                    // than the original file.
                    using (MemoryStream MemStream = new MemoryStream(new UTF8Encoding().GetBytes(OutputStream)))
                    {
                        NewData = (IMDFile_V2)x.Deserialize(MemStream);
                    }
                    return LogErrorCodes.OK;
                }

            }
            catch (Exception Ex)
            {
                NewData = null;
                SGlobals.App.LogEvent("Reading iMD/iMS file failed", 9, true, LogType.Error, Ex);
                return LogErrorCodes.IMD_IMS_Read_BadFormat;
            }
        }
        /// <summary>
        /// Builds a snapshot from the current global state and writes it. Any exception from either
        /// step is logged and mapped to the write-failure code, so callers only ever receive OK or
        /// that code.
        /// </summary>
        static internal LogErrorCodes SerializeCurrentStateToXML(ObjectService Service, String Filename)
        {
            try
            {
                IMDFile_V2 test = new IMDFile_V2(Service);
                test.SerializeToXML(Filename);
                return LogErrorCodes.OK;
            }
            catch (Exception Ex)
            {
                SGlobals.App.LogEvent("Writing iMD/iMS file failed", 6, true, LogType.Error, Ex);
                return LogErrorCodes.IMD_IMS_Write_UnableToWrite;
            }
        }

        /// <summary>
        /// Match evaluator for both regex passes in DeserializeFromXML; returning empty text
        /// deletes each match.
        /// </summary>
        private static string RemoveText(Match m)
        {
            return "";
        }
        #endregion
    }
    #endregion
}
