/*
 * Saves the current drive state to an XML file rooted at item_C_Series and reads such files back.
 * The state-taking constructor copies qualifying entries from SGlobals.KOList into iMS.ComObjects
 * and converted entries from SGlobals.PositionData into iMS.Positions. SerializeCurrentStateToXML
 * builds that snapshot and hands it to XmlSerializer. The iMD part is a tree of plain string
 * fields that XmlSerializer maps directly, while ItemIMSFileSection implements IXmlSerializable
 * and writes and parses its own elements. DeserializeFromXML first deletes empty elements from the
 * raw text before deserializing. Both entry points turn any exception into a logged LogErrorCodes
 * value instead of throwing.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

#endregion

namespace Item.Ralvitia.ObjectService
{
    /// <summary>
    /// XmlSerializer maps only public members, so FileType, Version, iMD and iMS become the child
    /// elements of item_C_Series.
    /// </summary>
    [XmlRoot(@"item_C_Series")]
    public class IMDFile_V1
    {
        #region Public Members

        public string FileType;
        public string Version;
        /// <summary>
        /// Initialized so that a file without an iMD element still deserializes to a non-null
        /// section, because XmlSerializer builds this object through the parameterless constructor
        /// and only overwrites what the file contains.
        /// </summary>
        public ItemIMDFileSection iMD = new ItemIMDFileSection();
        public ItemIMSFileSection iMS = new ItemIMSFileSection();

        #endregion

        #region Constructors

        /// <summary>
        /// Required by XmlSerializer; deserialization starts from these two values and replaces
        /// them with whatever the file holds.
        /// </summary>
        public IMDFile_V1()
        {
            this.FileType="iMSUnits";
            this.Version="1";
        }

        public IMDFile_V1(ObjectService Service)
        {
            FileType = "iMSUnits";
            Version = "1";
            // Objects are visited in ascending ID order, so they are added to the dictionary in
            // that order.
            foreach (ComObject comObject in (from x in SGlobals.KOList.Values orderby x.ID select x))
            {
                // Keeps only plain objects: not part of another object, not an array or pointer,
                // readable and writable in both directions, not volatile, not of unit type POSL,
                // and with a nonzero Index. Anything rejected here is absent from ComObjects, and
                // WriteXml later fails if that includes one of the five objects it looks up by
                // key.
                if (!comObject.HasFlag(ComStatusFlags.ISPART) && !comObject.HasFlag(ComStatusFlags.ISARRAY) && !comObject.HasFlag(ComStatusFlags.POINTER)
                    && !comObject.HasFlag(ComStatusFlags.NOREAD) && !comObject.HasFlag(ComStatusFlags.NOWRITE) && !comObject.HasFlag(ComStatusFlags.READONLY)
                    && !comObject.HasFlag(ComStatusFlags.WRITEONLY) && !comObject.HasFlag(ComStatusFlags.VOLATILE) && comObject.UnitType != ComUnitType.POSL && comObject.Index != 0)
                {
                    // Keyed by the object's ID, which is a ComObjectType; CreateFromComObject uses
                    // that enum name as the element name written later.
                    this.iMS.ComObjects.Add(comObject.ID, ComObjectInfo.CreateFromComObject(comObject));
                }
            }
            foreach (PositionInfo positionInfo in (from x in SGlobals.PositionData.Values orderby x.Index select x))
            {
                // Converts each position with the global feed constant and the current
                // torque-constant value. A null result means the position is left out of the file
                // (next line).
                ControllerPositionInfo ctrlpos = PositionInfo.ConvertToControllerPosition(positionInfo, SGlobals.FeedConstant, SGlobals.App.Get(ComObjectType.TORQUECONSTANT).GetValue<double>());
                if (ctrlpos != null) this.iMS.Positions.Add(ctrlpos);
            }
        }

        #endregion

        #region Serialize/Deserialize

        /// <summary>
        /// The empty prefix/namespace pair stops XmlSerializer from adding the xsi and xsd
        /// namespace declarations to the root. StreamWriter(filename) overwrites an existing file.
        /// </summary>
        private void SerializeToXML(string filename)
        {
            
            XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(IMDFile_V1));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            using (TextWriter writer = new StreamWriter(filename))
            {
                serializer.Serialize(writer, this, ns);
            }
        }

        /// <summary>
        /// Service is used only for logging. On success NewData holds the parsed file and OK is
        /// returned. Any exception, including a missing file, a malformed document or the iMS tag
        /// check in ReadXml, sets NewData to null, logs, and returns IMD_IMS_Read_BadFormat.
        /// </summary>
        internal static LogErrorCodes DeserializeFromXML(ObjectService Service, string filename, out IMDFile_V1 NewData)
        {
            try
            {
                XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(IMDFile_V1));
                using (TextReader reader = new StreamReader(filename))
                {
                    string tmp = reader.ReadToEnd();

                    // Deletes self-closing elements whose text is a letter, one more character,
                    // then characters other than parentheses, angle brackets, dots or double
                    // quotes. For example, <comment/> is removed, but <a b="1"/> is kept because
                    // of the quotes. Removed elements never reach the serializer, so the matching
                    // members keep their constructor defaults.
                    string tmp2 = System.Text.RegularExpressions.Regex.Replace(tmp, @"<[a-zA-Z].[^(><.\x22)]+/>", new System.Text.RegularExpressions.MatchEvaluator(RemoveText));
                    
                    // Deletes empty open/close pairs built the same way, e.g. <comment></comment>.
                    // The pattern does not compare the two tag names. After both passes, the
                    // element-skipping code in ReadXml only meets elements that have text content.
                    tmp2 = System.Text.RegularExpressions.Regex.Replace(tmp2, @"<[a-zA-Z].[^(><.\x22)]+></[a-zA-Z].[^(><.\x22)]+>", new System.Text.RegularExpressions.MatchEvaluator(RemoveText));

                    // The cleaned text is re-encoded as UTF-8 bytes because the serializer reads
                    // from a stream here, not from the original file.
                    using (MemoryStream stream = new MemoryStream(new UTF8Encoding().GetBytes(tmp2)))
                    {
                        NewData = (IMDFile_V1)serializer.Deserialize(stream);
                    }
                    return LogErrorCodes.OK;
                }
            }
            catch (Exception ex)
            {
                NewData = null;
                Service.LogEvent("Reading iMD/iMS file failed", 9, true, Logger.LogType.Error, ex);
                return LogErrorCodes.IMD_IMS_Read_BadFormat;
            }
        }

        /// <summary>
        /// Match evaluator that replaces every match with nothing, so each Regex.Replace above acts
        /// as a delete.
        /// </summary>
        private static string RemoveText(System.Text.RegularExpressions.Match m)
        {
            return "";
        }

        /// <summary>
        /// Builds a fresh snapshot from SGlobals and writes it. Any failure, such as an I/O error
        /// or a key missing in ItemIMSFileSection.WriteXml, is logged and mapped to
        /// IMD_IMS_Write_UnableToWrite.
        /// </summary>
        internal static LogErrorCodes SerializeCurrentStateToXML(ObjectService Service, string Filename)
        {
            try
            {
                IMDFile_V1 myfile = new IMDFile_V1(Service);
                myfile.SerializeToXML(Filename);
                return LogErrorCodes.OK;
            }
            catch (Exception ex)
            {
                Service.LogEvent("Writing iMD/iMS file failed", 6, true, Logger.LogType.Error, ex);
                return LogErrorCodes.IMD_IMS_Write_UnableToWrite;
            }
        }

        #endregion

        #region iMD classes
        /// <summary>
        /// The iMD classes hold only strings, so values pass through unparsed. XmlSerializer omits
        /// null fields on write, while fields initialized to "" are written as empty elements. The
        /// XmlRoot names apply only when a type is serialized as the document root; as members,
        /// elements take their field names (iMD, Project, DrivingProfile).
        /// </summary>
        [XmlRoot("DrivingProfileMotion")]
        public class ItemIMDDrivingProfileMotion
        {
            public string name = "";

            public string number;
            public string startPosition;
            public string targetPosition;
            public string relativeMovement;
            public string totalDistance;
            public string duration;
            public string initialVelocity;
            public string finalVelocity;
            public string maxVelocity;
            public string acceleration;
            public string jerk;
            public string type;
            public string isRelative;
            public string isRelativeMovementSet;
            public string isTargetPositionSet;
            public string isFinalVelocitySet;
            public string isMaxVelocitySet;
            public string isAccelerationSet;
            public string isDurationSet;
            public string isJerkSet;
            public string isJerkInPercentage;
            public string jerkInPercentage;
            public string hasChangeOfDirection;
            public string idLoad;

        }

        [XmlRoot("DrivingProfileLoads")]
        public class ItemIMDDrivingProfileLoad
        {
            public string name = "";

            public string id;
            public string weight;
            public string offsetX;
            public string offsetY;
            public string offsetZ;
            public string forceX;
            public string offsetYToForceX;
            public string offsetZToForceX;
            public string forceY;
            public string offsetXToForceY;
            public string offsetZToForceY;
            public string forceZ;
            public string offsetXToForceZ;
            public string offsetYToForceZ;
        }

        [XmlRoot("DrivingProfile")]
        public class ItemIMDDrivingProfile
        {
            public string definedUnits = "";

            public string travelRange;
            public string offsetReferencePoint;
            public string motionColumns;
            public string loadColumns;
            public string isValid;

            /// <summary>
            /// XmlElement puts each list item directly under DrivingProfile as a repeated
            /// DrivingProfileMotions element, with no wrapping element. An empty list writes
            /// nothing.
            /// </summary>
            [XmlElement("DrivingProfileMotions")]
            public List<ItemIMDDrivingProfileMotion> DrivingProfileMotions = new List<ItemIMDDrivingProfileMotion>();
            [XmlElement("DrivingProfileLoads")]
            public List<ItemIMDDrivingProfileLoad> DrivingProfileLoads = new List<ItemIMDDrivingProfileLoad>();
        }

        [XmlRoot("Project")]
        public class ItemIMDParameterInfo
        {
            public string name = "";
            public string comment = "";

            public string type;
            public string mode;
            public string isDirty;

            public string repeatability; 
            public string includeRackDriveUnits = "";
            public string includeChainDriveUnits= "";
            public string includeSpindleDriveUnits= "";
            public string includeToothBeltDriveUnits;
            public string includeMonophaseDevices; 
            public string includeTriphaseDevices = "";
            public string levelOfPollution;
            public string requiredLifespan;
            public string sledgeArrangement;
            public string linearUnitTilt;
            public string isDirectionOfTravelInverted;
            public string transmissionPosition;
            public string isTransmissionMounted;
            public string transmissionOrientation;
            public string isMotorMounted;
            public string motorOrientation;
            public string isPreParameterized;
            public string maintenanceHolePosition;
            public string hasMotorBrake;
            public string maximumStrokeLength;
            public string amount;
            public string dutyCycle;

            public string exportLinearUnit = "";
            public string exportControl = "";
            public string exportMotor = "";
            public string exportTransmission = "";
            public string desiredStrokeLength = "";
            public string absoluteSpanningPath = "";
            public string relativeSpanningPath = "";
            public string linearUnitAccessory = "";
            public string controllerAccessory = "";
            public string isMotorSelected;
            public string isTransmissionSelected;
            public string isControllerSelected;
            public string isDriveSetSelected;
            public string isLimitSwitchSelected;
            public string isTempSensorSelected;

            public string idSelectedLinearUnit;
            public string idSelectedMotor;
            public string idSelectedTransmission;
            public string idSelectedController;
            public string idSelectedDriveSet;
            public string idSelectedLimitSwitch;
            public string idSelectedTempSensor;
            public string definedUnits = "";

            public ItemIMDDrivingProfile DrivingProfile = new ItemIMDDrivingProfile();
        }

        [XmlRoot("iMD")]
        public class ItemIMDFileSection
        {
            public ItemIMDParameterInfo Project = new ItemIMDParameterInfo();
        }

        #endregion

        #region iMS classes

        /// <summary>
        /// Filled only by ReadXml. WriteXml takes its ApplicationParameters values from ComObjects
        /// instead, so these typed fields are never written.
        /// </summary>
        [XmlRoot("ApplicationParameters")]
        public class ItemApplicationParametersInfo
        {
            public double TotalFeedConstant;
            public int ProductNumber_LinearUnit;
            public int ProductNumber_Gearbox;
            public int ProductNumber_Motor;
        }

        /// <summary>
        /// Writes and reads the inner content of the iMS element by hand: one ApplicationParameters
        /// block, one Position_NNN element per position, and one element holding all com objects.
        /// </summary>
        public class ItemIMSFileSection : IXmlSerializable
        {
            #region Public Members

            public ItemApplicationParametersInfo ApplicationParameters = new ItemApplicationParametersInfo();
            /// <summary>
            /// Positions is internal and would be skipped by XmlSerializer, so WriteXml emits it
            /// explicitly and ReadXml rebuilds it.
            /// </summary>
            public Dictionary<ComObjectType, ComObjectInfo> ComObjects = new Dictionary<ComObjectType, ComObjectInfo>();
            internal List<ControllerPositionInfo> Positions = new List<ControllerPositionInfo>();

            #endregion

            #region IXmlSerializable MEmbers

            public XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>
            /// XmlSerializer has already opened the iMS element and closes it afterwards; this
            /// method writes only the children.
            /// </summary>
            public void WriteXml(XmlWriter writer)
            {
                writer.WriteStartElement("ApplicationParameters");
                // Indexing throws KeyNotFoundException if the constructor's filter left out
                // MOTIONTYPE, TOTALFEEDCONSTANT or any of the three product-number objects.
                writer.WriteElementString("MotionType", this.ComObjects[ComObjectType.MOTIONTYPE].Value);
                writer.WriteElementString("TotalFeedConstant", this.ComObjects[ComObjectType.TOTALFEEDCONSTANT].Value);
                writer.WriteElementString("prodno_linearunit", this.ComObjects[ComObjectType.PRODNOLINEARUNIT].Value);
                writer.WriteElementString("prodno_gearbox", this.ComObjects[ComObjectType.PRODNOGEARBOX].Value);
                writer.WriteElementString("prodno_motor", this.ComObjects[ComObjectType.PRODNOMOTOR].Value);
                writer.WriteEndElement();
                foreach (ControllerPositionInfo posInfo in this.Positions)
                {
                    // The index is zero-padded to three digits, e.g. 7 becomes Position_007, which
                    // ReadXml parses back with a fixed-width substring.
                    writer.WriteStartElement("Position_" + posInfo.Index.ToString("000"));
                    writer.WriteElementString("PositionControlword", posInfo.Controlword.ToString());
                    writer.WriteElementString("PositionCurrentGain", posInfo.CurrentGain.ToString());
                    writer.WriteElementString("PositionSuccessor", posInfo.Successor.ToString());
                    writer.WriteElementString("PositionEndposHigh", posInfo.EndposHigh.ToString());
                    writer.WriteElementString("PositionEndposLow", posInfo.EndposLow.ToString());
                    writer.WriteElementString("PositionSpeed", posInfo.Speed.ToString());
                    writer.WriteElementString("PositionEndspeed", posInfo.Endspeed.ToString());
                    writer.WriteElementString("PositionAccel", posInfo.Accel.ToString());
                    writer.WriteElementString("PositionDecel", posInfo.Decel.ToString());
                    writer.WriteElementString("PositionTriggerRemainingDistance", posInfo.TriggerRemainingDistance.ToString());
                    writer.WriteElementString("PositionTriggerRemainingTime", posInfo.TriggerRemainingTime.ToString());
                    writer.WriteElementString("PositionStartDelay", posInfo.StartDelay.ToString());
                    writer.WriteElementString("PositionJerkFree", posInfo.JerkFree.ToString());
                    writer.WriteElementString("PositionControlword2", posInfo.Controlword2.ToString());
                    writer.WriteElementString("PositionTorqueThreshold", posInfo.TorqueThreshold.ToString());
                    writer.WriteElementString("PositionToleranceTime", posInfo.ToleranceTime.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteStartElement("ComObjects");
                // Each object becomes an element named by ComObjectInfo.Name with its Value as
                // text. ReadXml maps that name back to a ComObjectType.
                foreach (ComObjectInfo objInfo in this.ComObjects.Values)
                {
                    writer.WriteElementString(objInfo.Name, objInfo.Value);
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Expects the reader on the iMS start element. It dispatches each child by name until
            /// the closing tag: ApplicationParameters, Position_ elements, and any other element,
            /// whose children are read as com objects.
            /// </summary>
            public void ReadXml(XmlReader reader)
            {
                bool IsEmptyElement = reader.IsEmptyElement;
                // An empty iMS element leaves ApplicationParameters, ComObjects and Positions at
                // their initial values.
                if (IsEmptyElement) return;
                
                // The exception propagates to DeserializeFromXML, which reports it as a bad
                // format.
                if (reader.Name != "iMS") throw new Exception("Xml Error - iMS tag not found.");

                reader.ReadStartElement();
                reader.MoveToContent();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    String Tag = reader.Name;
                    if (Tag == "ApplicationParameters" )
                    {
                        reader.ReadStartElement();
                        reader.MoveToContent();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            Tag = reader.Name;

                            switch (Tag)
                            {
                                // MotionType, which WriteXml also writes, has no case here and
                                // goes through the default branch, so its value is dropped on
                                // read.
                                case "TotalFeedConstant":
                                    this.ApplicationParameters.TotalFeedConstant = reader.ReadElementContentAsDouble();
                                    break;
                                case "prodno_linearunit":
                                    this.ApplicationParameters.ProductNumber_LinearUnit = reader.ReadElementContentAsInt();
                                    break;
                                case "prodno_gearbox":
                                    this.ApplicationParameters.ProductNumber_Gearbox = reader.ReadElementContentAsInt();
                                    break;
                                case "prodno_motor":
                                    this.ApplicationParameters.ProductNumber_Motor = reader.ReadElementContentAsInt();
                                    break;
                                default:
                                    // Skips an unknown element that has a single text node, e.g.
                                    // <MotionType>1</MotionType>: start tag, text, end tag.
                                    reader.ReadStartElement();
                                    reader.Read();
                                    reader.ReadEndElement();
                                    break;
                            }
                        }
                        reader.ReadEndElement();
                    }
                    else if (reader.Name.StartsWith("Position_"))
                    {
                        // "Position_" is nine characters, so the next three characters are the
                        // index: "Position_042" gives 42. Round trips hold for indices 0 to 999.
                        int posIndex = Int32.Parse(reader.Name.Substring(9, 3));
                        ControllerPositionInfo posInfo = new ControllerPositionInfo() {  Index = posIndex };
                        reader.ReadStartElement();
                        reader.MoveToContent();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            Tag = reader.Name;

                            switch (Tag)
                            {
                                case "PositionControlword":
                                    posInfo.Controlword = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionCurrentGain":
                                    posInfo.CurrentGain = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionSuccessor":
                                    posInfo.Successor = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionEndposHigh":
                                    posInfo.EndposHigh = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionEndposLow":
                                    posInfo.EndposLow = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionSpeed":
                                    posInfo.Speed = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionEndspeed":
                                    posInfo.Endspeed = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionAccel":
                                    posInfo.Accel = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionDecel":
                                    posInfo.Decel = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionTriggerRemainingDistance":
                                    posInfo.TriggerRemainingDistance = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionTriggerRemainingTime":
                                    posInfo.TriggerRemainingTime = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionStartDelay":
                                    posInfo.StartDelay = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionJerkFree":
                                    posInfo.JerkFree = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionControlword2":
                                    posInfo.Controlword2 = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionTorqueThreshold":
                                    posInfo.TorqueThreshold = reader.ReadElementContentAsInt();
                                    break;
                                case "PositionToleranceTime":
                                    posInfo.ToleranceTime = reader.ReadElementContentAsInt();
                                    break;
                                default:
                                    reader.ReadStartElement();
                                    reader.Read();
                                    reader.ReadEndElement();
                                    break;

                            }
                        }
                        // The position is added only after all its children have been read;
                        // children not listed keep their default values.
                        this.Positions.Add(posInfo);
                        reader.ReadEndElement();
                    }
                    else
                    {
                        // Any other top-level element, normally ComObjects, is treated as a
                        // container whose child element names are com-object names and whose text
                        // is the value.
                        string ComObjectName = "";
                        string Value = "";
                        reader.ReadStartElement();
                        reader.MoveToContent();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            try
                            {
                                ComObjectName = reader.Name;
                                // Legacy element names are mapped to current names before lookup,
                                // e.g. PhaseOrder is read as MotorPhaseOrder.
                                if (ComObjectName == "PhaseOrder") ComObjectName = "MotorPhaseOrder";
                                if (ComObjectName == "ConfigWord21") ComObjectName = "ConfigWord224";
                                if (ComObjectName == "ResolverNumerator") ComObjectName = "ResolverNumeratorX2A";
                                if (ComObjectName == "ResolverDenominator") ComObjectName = "ResolverDenominatorX2A";
                                Value = reader.ReadElementContentAsString();
                                ComObjectType newtype = ComObjectType.VARIABLE;
                                // A name matching a ComObjectType member becomes a key directly.
                                // Otherwise the name is looked up among the objects in
                                // SGlobals.KOList, and if neither matches, the value is silently
                                // dropped.
                                if (Enum.TryParse<ComObjectType>(ComObjectName, out newtype))
                                {
                                    this.ComObjects.Add(newtype, new ComObjectInfo()
                                        {
                                            ID = (int)newtype,
                                            Name = newtype.ToString(),
                                            Value = Value
                                        }
                                        );
                                }
                                else
                                {
                                    ComObject newcomobject = (from x in SGlobals.KOList.Values where x.Name == ComObjectName select x).FirstOrDefault();
                                    if (newcomobject != null)
                                    {
                                        this.ComObjects.Add(newcomobject.ID, new ComObjectInfo()
                                            {
                                                ID = (int)newcomobject.ID,
                                                Name = newcomobject.Name,
                                                Value = Value
                                            }
                                            );
                                    }
                                }
                            }
                            catch
                            {
                                // A duplicate key makes Add throw after the element was already
                                // consumed, so the first value is kept and the reader is already
                                // on the next element. Otherwise one node is read to move past the
                                // failing node.
                                if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement) reader.Read();
                            }
                        }
                        reader.ReadEndElement();
                    }
                }
                // Consumes the closing iMS tag so the outer serializer continues with the
                // following sibling.
                reader.ReadEndElement();
            }
            #endregion
        }

        /// <summary>
        /// The attribute markup applies only when XmlSerializer handles this type itself. Inside
        /// ItemIMSFileSection, Name becomes the element name and Value the element text.
        /// </summary>
        [XmlType(TypeName = "ComObject")]
        public class ComObjectInfo
        {
            [XmlAttribute]
            public int ID;

            [XmlAttribute]
            public string Name;

            [XmlAttribute]
            public string Value;

            /// <summary>
            /// Name is the enum name of the object's ID, not a display name, so a written file can
            /// be read back through Enum.TryParse. Value is the object's current value as text.
            /// </summary>
            public static ComObjectInfo CreateFromComObject(ComObject Data)
            {
                ComObjectInfo ret = new ComObjectInfo();
                ret.ID = (int)Data.ID;
                ret.Name = Data.ID.ToString();
                ret.Value = Data.Value.ToString();
                return ret;
            }
        }

        #endregion
    }
}
