/*
 * Reads and writes parameter files in an XML format rooted at item_C_Series, and parses a separate
 * catalogue document of motors, sensors, linear units and gearboxes. ReadFile checks the file
 * version, then streams through the document while keeping the open element name at each depth.
 * Values in the iMS section update named ComObjects and trigger position and feed-constant
 * calculations. When connected, ReadObjects and WriteObjects sections read or write raw
 * index/subindex objects on the device and record the results in a companion out.xml file.
 * WriteFile produces the iMS form that ReadFile accepts, from the global object list and the
 * position table.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;
using System.IO;
using System.Globalization;

using Item.Ralvitia.ObjectService.Logger;

namespace Item.Ralvitia.ObjectService
{
    public class XmlCom
    {
        /// <summary>
        /// Queried by GetElement and GetElementById; ReadFile parses into its own XDocument and
        /// does not touch it.
        /// </summary>
        public XmlDocument doc = new XmlDocument();
        /// <summary>
        /// Catalogue document walked by the Read* methods; it must hold an ITEM_MotorData root
        /// before they are called, since each of them dereferences that root without a null check.
        /// </summary>
        public XmlDocument motordoc = new XmlDocument();

        public XmlCom()
        {

        }


        /// <summary>
        /// Returns OK on success, UnsupportedVersion for files newer than 2.1.0, and BadFormat for
        /// a wrong root element, for start elements nested four or more levels deep, or for any
        /// exception, which is logged.
        /// </summary>
        public LogErrorCodes ReadFile(string Filename)
        {
            try
            {
                // levelname[d] holds the name of the currently open element at depth d (0 to 3),
                // so text and end nodes can be matched to their element and section.
                string[] levelname = new string[4];
                string ScriptResult = null;
                ComObject Obj = null;
                // Set to 1 when FileType is iMSUnits; it enables the feed-constant recalculation
                // and is passed on to CalculatePositionObjects.
                int autoscript = 0;
                int position = 0;
                XmlWriter xmlfile = null;
                string xmlfilename = null;

                using (FileStream stream1 = System.IO.File.OpenRead(Filename))
                {
                    // DTDs are parsed, but with no resolver the external entities and DTD files
                    // they name are not fetched.
                    XmlReaderSettings readerSettings = new XmlReaderSettings
                    {
                        DtdProcessing = DtdProcessing.Parse,
                        XmlResolver = null
                    };
                    XDocument doc1;
                    using (XmlReader fileReader = XmlReader.Create(stream1, readerSettings))
                    {
                        doc1 = XDocument.Load(fileReader);
                    }

                    // Check for version
                    XElement version = doc1.XPathSelectElement("/item_C_Series/Version");
                    // A missing Version element leaves version null and throws, which the outer
                    // catch reports as BadFormat. For example "2.1.0" and "1" pass the check
                    // below, while "2.2" or "2.1.1" are rejected.
                    Version currentversion = ParseVersionString(version.Value);
                    if (currentversion > new Version("2.1.0"))
                    {
                        SGlobals.App.LogEvent(
                            "Read old iMD/iMS file failed", (int)LogErrorCodes.IMD_IMS_Read_UnsupportedVersion, true,
                            LogType.Warn);
                        return LogErrorCodes.IMD_IMS_Read_UnsupportedVersion;
                    }

                    // Start to iterate xml file
                    using (XmlReader reader = doc1.CreateReader())
                    {
                        // Walks every node of the loaded tree in document order: start elements,
                        // text nodes and end elements.
                        while (reader.Read())
                        {
                            // Nodes at depth 0 and 1 are always handled; deeper nodes only inside
                            // iMS, ReadObjects or WriteObjects, so any other top-level section is
                            // skipped whole.
                            if (reader.Depth < 2 || levelname[1] == "iMS" || levelname[1] == "ReadObjects" ||
                                levelname[1] == "WriteObjects")
                            {
                                if (reader.IsStartElement())
                                {
                                    if (reader.Depth < 4)
                                    {
                                        // Recording the name before the switch lets deeper text
                                        // nodes find the names of their parent and grandparent.
                                        levelname[reader.Depth] = reader.Name;
                                        switch (reader.Depth)
                                        {
                                            // Depth-3 elements only need their name recorded;
                                            // their text, at depth 4, is handled further down.
                                            case 3:
                                                continue;
                                            case 0:
                                                if (reader.Name != "item_C_Series")
                                                {
                                                    SGlobals.App.LogEvent(
                                                        "Read old iMD/iMS file failed",
                                                        (int)LogErrorCodes.IMD_IMS_Read_BadFormat, true,
                                                        LogType.Warn, new FormatException("XML not item_C_Series"));
                                                    return LogErrorCodes.IMD_IMS_Read_BadFormat;
                                                }
                                                continue;
                                            case 1:
                                                if (reader.Name == "FileType")
                                                {
                                                    // Advances onto the text child, and an empty
                                                    // FileType element is skipped; the loop's next Read
                                                    // then moves past this text node.
                                                    if (!reader.Read() || reader.NodeType != XmlNodeType.Text) continue;
                                                    SGlobals.App.ComObjects[ComObjectType.FILETYPE].str = reader.Value;
                                                    if (reader.Value == "iMSUnits")
                                                    {
                                                        autoscript = 1; // from context magic so that KObject need not be send each time
                                                    }
                                                }
                                                else if ((reader.Name == "ReadObjects" || reader.Name == "WriteObjects") &&
                                                         SGlobals.App.ComStatus == ComStatus.CONNECTED)
                                                {
                                                    // The output file is created once, at the first
                                                    // ReadObjects or WriteObjects section met while
                                                    // connected, and later sections reuse it.
                                                    if (xmlfile == null)
                                                    {
                                                        XmlWriterSettings settings = new XmlWriterSettings
                                                        {
                                                            Indent = true,
                                                            ConformanceLevel = ConformanceLevel.Document
                                                        };
                                                        // Drops the extension, e.g. C:\cfg\axis.ims gives
                                                        // C:\cfg\axisout.xml; a name whose only dot is its
                                                        // first character keeps it.
                                                        if (Filename.LastIndexOf('.') > 0)
                                                        {
                                                            // Remove filext;
                                                            Filename = Filename.Substring(0, Filename.LastIndexOf('.'));
                                                        }
                                                        xmlfilename = Filename + "out.xml";
                                                        // XmlWriter.Create replaces an existing file of that
                                                        // name.
                                                        xmlfile = XmlWriter.Create(xmlfilename, settings);
                                                        xmlfile.WriteComment("Northwind Servo Commander Readbackdatei");
                                                        xmlfile.WriteStartElement("item_C_Series");
                                                    }
                                                    // Opens a matching section element in the output; it
                                                    // is closed when the reader reaches this section's
                                                    // end element.
                                                    if (xmlfile != null) xmlfile.WriteStartElement(reader.Name);
                                                }
                                                continue;
                                            case 2:
                                                // Names like Position_007 are exactly 12 characters
                                                // long. The three digits give the position number,
                                                // here 7, and the depth-2 slot is renamed so that
                                                // the end-of-block code and the object lookups treat
                                                // it as a position block.
                                                if (reader.Name.Length == 12 &&
                                                    reader.Name.Substring(0, 9) == "Position_")
                                                {
                                                    position = Convert.ToInt32(reader.Name.Substring(9, 3));
                                                    levelname[reader.Depth] = "Positioning";
                                                }
                                                // Mirrors each depth-2 element of a ReadObjects or
                                                // WriteObjects section into the output file.
                                                if (xmlfile != null && (levelname[1] == "ReadObjects" || levelname[1] == "WriteObjects"))
                                                {
                                                    xmlfile.WriteStartElement(reader.Name);
                                                }
                                                continue;
                                            default:
                                                continue;
                                        }
                                    }
                                    // Reached only by start elements at depth 4 or more.
                                    SGlobals.App.LogEvent("Read old iMD/iMS file failed",
                                        (int)LogErrorCodes.IMD_IMS_Read_BadFormat, true,
                                        LogType.Warn, new FormatException("XML file depth error"));
                                    return LogErrorCodes.IMD_IMS_Read_BadFormat;
                                }
                                // Non-start nodes in iMS: an end element at depth 2 closes a
                                // category or position block, and text at depth 4 carries one
                                // object's value.
                                if (levelname[1] == "iMS")
                                {
                                    switch (reader.Depth)
                                    {
                                        case 2:
                                            if (reader.NodeType != XmlNodeType.EndElement) continue;
                                            // When an ApplicationParameters block ends in an
                                            // iMSUnits file, the feed-constant objects are
                                            // recalculated from the values just read.
                                            if (autoscript == 1 && levelname[reader.Depth] == "ApplicationParameters")
                                            {
                                                SGlobals.App.CalculateFeedConstantObjects();
                                            }

                                            // A finished position block is turned into
                                            // PositionData for its number and sent to the device
                                            // when connected; numbers at or above MAXPOSITIONS are
                                            // ignored.
                                            if (levelname[reader.Depth] == "Positioning" && position < ObjectService.MAXPOSITIONS)
                                            {
                                                SGlobals.App.CalculatePositionObjects(position, autoscript);
                                                SGlobals.App.GetPositionObjects(position);
                                                if (SGlobals.App.ComStatus == ComStatus.CONNECTED)
                                                {
                                                    SGlobals.App.WritePositionData(position,
                                                        SGlobals.App.PositionData[position]);
                                                }
                                            }
                                            continue;
                                        case 4:
                                            if (reader.NodeType != XmlNodeType.Text || !reader.HasValue) continue;
                                            // Looks the object up by its own element name and by
                                            // its category name, or "Positioning" for position
                                            // blocks; unknown names are skipped without an error.
                                            Obj = SGlobals.App.GetKObject(levelname[reader.Depth - 1],
                                                levelname[reader.Depth - 2]);
                                            if (Obj == null) continue;
                                            // Stores the raw text and sets PARAMCHANGED on the
                                            // object.
                                            Obj.str = reader.Value;
                                            Obj.Flags |= ComStatusFlags.PARAMCHANGED;
                                            continue;
                                            default:
                                            continue;
                                    }
                                }
                                else if (levelname[1] == "ReadObjects" || levelname[1] == "WriteObjects")
                                {
                                    if (xmlfile != null)
                                    {
                                        // Each text node at depth 2 or deeper in these sections is
                                        // one object spec, such as "6040 00" or "6040 00 15 2".
                                        // SetObjectIndexfromString parses it into the shared
                                        // VARIABLE object.
                                        if (reader.Depth >= 2 && reader.NodeType == XmlNodeType.Text && reader.HasValue)
                                        {
                                            if (levelname[1] == "ReadObjects")
                                            {
                                                Obj = SGlobals.App.ComObjects[ComObjectType.VARIABLE];
                                                SetObjectIndexfromString(Obj,reader.Value);
                                                // The line written holds index, subindex and value,
                                                // e.g. "6040 00 39", with READ FAILED appended when
                                                // the read did not succeed.
                                                bool readok = Obj.ReadKObject();
                                                ScriptResult = String.Format("{0:X4} {1:X2} {2}", Obj.Index,
                                                    Obj.SubIndex, Obj.Value);
                                                if (!readok)
                                                {
                                                    ScriptResult = String.Format("{0} {1}", ScriptResult, "READ FAILED");
                                                }
                                                xmlfile.WriteString(ScriptResult);
                                            }
                                            else if (levelname[1] == "WriteObjects")
                                            {
                                                Obj = SGlobals.App.ComObjects[ComObjectType.VARIABLE];
                                                SetObjectIndexfromString(Obj, reader.Value);
                                                ScriptResult = String.Format("{0:X4} {1:X2} {2}", Obj.Index,
                                                Obj.SubIndex, Obj.Value);
                                                // Echoes the requested data size, 1 or 2, when the
                                                // spec gave one.
                                                int datasize = 0;
                                                if ((Obj.Flags & ComStatusFlags.DATASIZEBYTE) != 0)
                                                {
                                                    datasize = 1;
                                                }
                                                if ((Obj.Flags & ComStatusFlags.DATASIZEWORD) != 0)
                                                {
                                                    datasize = 2;
                                                }
                                                if (datasize != 0)
                                                {
                                                    ScriptResult = String.Format("{0} {1}", ScriptResult, datasize);
                                                }
                                                // Writes, then reads back, so the line ends with the
                                                // value the device now reports. For "6040 00 15 2"
                                                // the output is "6040 00 15 2 <read value> -> ",
                                                // with any failure markers placed before the read
                                                // value.
                                                if (!Obj.WriteKObject())
                                                {
                                                    ScriptResult = String.Format("{0} {1}", ScriptResult, "WRITE FAILED");
                                                }
                                                if (!Obj.ReadKObject())
                                                {
                                                    ScriptResult = String.Format("{0} {1}", ScriptResult, "READ FAILED");
                                                }
                                                ScriptResult = String.Format("{0} {1} -> ", ScriptResult, Obj.Value);
                                                xmlfile.WriteString(ScriptResult);
                                            }
                                        }
                                        // End elements in these sections close the output element
                                        // opened for them, so the output stays nested like the
                                        // input.
                                        if (reader.NodeType == XmlNodeType.EndElement)
                                        {
                                            xmlfile.WriteEndElement();
                                        }
                                    }
                                }
                            }
                        }
                        // Finishes the readback file once the whole document has been read.
                        if (xmlfile != null)
                        {
                            xmlfile.Flush();
                            xmlfile.Close();
                            xmlfile = null;
                        }
                    }
                }

                return LogErrorCodes.OK;
            }
            catch (Exception e)
            {
                // Any exception, including parse errors, failed number conversions and missing
                // elements, ends here and is returned as BadFormat.
                SGlobals.App.LogEvent("Read old iMD/iMS file failed",
                                        (int)LogErrorCodes.IMD_IMS_Read_BadFormat, true,
                                        LogType.Error, e);
            }

            return LogErrorCodes.IMD_IMS_Read_BadFormat;
        }


        // Write the actual file in iMS format
        private void WriteKObjectElement(XmlWriter xmlwrite, ComObject KObj)
        {
            // STRING objects are written as their text, POSL objects are left out, and all others
            // are written from dValue with invariant culture, so 1.5 becomes "1.5" on any system
            // locale.
            string str;
            if (KObj.UnitType == ComUnitType.STRING)
            {
                str = KObj.str;
            }
            else if (KObj.UnitType == ComUnitType.POSL)
            {
                return;
            }
            else if (KObj.UnitType == ComUnitType.POSL)
            {
                return;
            }
            else
            {
                str = Convert.ToString(KObj.dValue, CultureInfo.InvariantCulture);
            }
            // The element name is the object's Name, which ReadFile uses together with the
            // enclosing element's name to find the object again.
            xmlwrite.WriteElementString(KObj.Name, str);
        }


        public LogErrorCodes WriteFile(string Filename)
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.ConformanceLevel = ConformanceLevel.Document;
                // The version written below, 2.1.0, is the highest one ReadFile accepts.
                XmlWriter xmlfile = XmlWriter.Create(Filename, settings);
                xmlfile.WriteStartElement("item_C_Series");
                xmlfile.WriteElementString("FileType", "iMS");
                xmlfile.WriteElementString("Version", "2.1.0");

                xmlfile.WriteStartElement("iMS");

                // Write Main Menu block
                int elementwritten;
                // A category gets an element only if at least one object belongs to it; the first
                // inner loop stops at the first match.
                foreach (string cat in SGlobals.App.Category)
                {
                    elementwritten = 0;
                    // Determine if there is something to write
                    foreach (ComObject Obj in SGlobals.KOList.Values)
                    {
                        // Objects without a category never cause a category element to be written.
                        if (Obj.Category == CAT.NOCATEGORY)
                            continue;
                        if (SGlobals.App.Category[(int) Obj.Category] != cat)
                            continue;
                        elementwritten++;
                        break;
                    }
                    // Write category header
                    if (elementwritten > 0)
                    {
                        xmlfile.WriteStartElement(cat);
                        // Writes every object of the category in KOList order.
                        foreach (ComObject Obj in SGlobals.KOList.Values)
                        {
                            if (SGlobals.App.Category[(int) Obj.Category] != cat)
                                continue;
                            WriteKObjectElement(xmlfile, Obj);
                        }

                        xmlfile.WriteEndElement();
                    }
                }

                //Write positioning block
                for (int pos = 0; pos < ObjectService.MAXPOSITIONS; pos++)
                {
                    // Loads position pos into the shared position objects before they are written,
                    // so each block holds that position's values.
                    SGlobals.App.SetPositionObjects(pos);
                    // D3 pads the number to three digits, e.g. Position_004, which matches the
                    // 12-character names ReadFile expects.
                    string posname = String.Format("Position_{0:D3}", pos);
                    xmlfile.WriteStartElement(posname);
                    // Covers the object types from POSITIONCONTROLWORD through POSITIONTOLERANZZEIT, assuming they
                    // are contiguous. Read-only ones are left out because they cannot be written
                    // back.
                    for (int i = (int) ComObjectType.POSITIONCONTROLWORD; i <= (int) ComObjectType.POSITIONTOLERANZZEIT; i++)
                    {
                        ComObject Obj = SGlobals.App.ComObjects[(ComObjectType) i];
                        if (Obj.Flags.HasFlag(ComStatusFlags.READONLY))
                            continue;
                        WriteKObjectElement(xmlfile, Obj);
                    }

                    xmlfile.WriteEndElement();
                }


                // Closes the iMS element, then the root element.
                xmlfile.WriteEndElement();

                xmlfile.WriteEndElement();
                xmlfile.Flush();
                xmlfile.Close();

                return LogErrorCodes.OK;
            }
            catch (Exception e)
            {
                SGlobals.App.LogEvent("Write old iMD/iMS file failed",
                                        (int)LogErrorCodes.IMD_IMS_Write_UnableToWrite, true,
                                        LogType.Error, e);
            }

            return LogErrorCodes.IMD_IMS_Write_UnableToWrite;
        }

        /// <summary>
        /// Read element from xml data file
        /// </summary>
        /// <param name="elementname"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetElement(string elementname, ref string value)
        {
            XmlNode node;
            XmlNodeList list = doc.GetElementsByTagName(elementname);
            // Succeeds only when exactly one element has the name; none or duplicates return false
            // and leave value unchanged. The value comes from the first child node, normally its
            // text.
            if (list.Count == 1)
            {
                node = list[0].ChildNodes[0];
                value = node.Value;
                return true;
            }

            return false;
        }


        public bool GetElementById(string id, ref string value)
        {
            // XmlDocument finds elements only through attributes declared as ID type in a DTD;
            // without such a declaration the lookup returns null and the method returns false.
            XmlElement el = doc.GetElementById(id);
            if (el != null)
            {
                value = el.Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get Product number and list of product names
        /// </summary>
        /// <param name="data"></param>
        private void GetMotorData(MotorData data, XmlNode node)
        {
            // Walks the direct children, ignoring comments and unknown names; non-numeric text in
            // a numeric field throws a FormatException to the caller.
            XmlNode item = node.FirstChild;
            while (item != null)
            {
                if (item.NodeType != XmlNodeType.Comment)
                {
                    if (item.Name == "name")
                    {
                        data.Name = item.InnerText;
                    }
                    else if (item.Name.Length == 7 && item.Name.Substring(0, 5) == "name_")
                    {
                        // A name_xx element adds a translation keyed by its two letters, e.g.
                        // name_de gives the key "de".
                        string language = item.Name.Substring(5, 2);
                        data.Translations.Add(language, item.InnerText);
                    }
                    else if (item.Name == "prodno_motor")
                    {
                        data.ProductNumber = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "analog_sensor_name")
                    {
                        data.SensorName = item.InnerText;
                    }
                    else if (item.Name == "connection")
                    {
                        data.AngleEncoder = item.InnerText;
                    }
                    else if (item.Name == "pole_number")
                    {
                        // The file gives the pole count, and integer division halves it: 8 gives 4
                        // pole pairs, 7 gives 3.
                        data.PolePairs = Convert.ToInt32(item.InnerText)/2;
                    }
                    else if (item.Name == "i_nenn_mA")
                    {
                        // Milliamperes become amperes, e.g. 2500 gives 2.5.
                        data.NominalCurrent_A = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "i_max_mA")
                    {
                        data.MaximumCurrent_A = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "w_offset_d10")
                    {
                        // Stored in tenths, e.g. 905 gives 90.5.
                        data.AngleEncoderOffset = Convert.ToInt32(item.InnerText)/10.0;
                    }
                    else if (item.Name == "k_nm_per_A_100")
                    {
                        // Stored in hundredths, e.g. 35 gives 0.35.
                        data.TorqueConstant = Convert.ToInt32(item.InnerText)/100.0;
                    }
                    else if (item.Name == "n_max")
                    {
                        data.MaximumSpeed = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "phase_index")
                    {
                        // Flags are true only for the exact text "1"; "true" or " 1" give false.
                        data.Direction = (item.InnerText == "1");
                    }
                    else if (item.Name == "temp_ctrl_dig")
                    {
                        data.DigitalTemperature = (item.InnerText == "1");
                    }
                    else if (item.Name == "temp_ctrl_ana")
                    {
                        data.AnalogTemperature = (item.InnerText == "1");
                    }
                    else if (item.Name == "temp_ctrl_opener")
                    {
                        data.DigitalTemperatureType = (item.InnerText == "1");
                    }
                    else if (item.Name == "temp_ctrl_limit")
                    {
                        data.AnalogTemperatureLimit = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "motor_temp_warn")
                    {
                        data.MotorTemperatureWarning = Convert.ToInt32(item.InnerText);
                    }
                }

                item = item.NextSibling;
            }
        }


        private void GetTempSensorData(TempSensorData data, XmlNode node)
        {
            XmlNode item = node.FirstChild;
            while (item != null)
            {
                if (item.NodeType != XmlNodeType.Comment)
                {
                    if (item.Name == "name")
                    {
                        data.Name = item.InnerText;
                    }
                    else if (item.Name == "TempSensorLinear")
                    {
                        // Any nonzero integer counts as linear.
                        data.IsLinear = (Convert.ToInt32(item.InnerText) != 0);
                    }
                    else if (item.Name == "short_circuit")
                    {
                        data.ShortCircuit = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "wire_break")
                    {
                        data.WireBreak = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "R25")
                    {
                        data.Resistance25 = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "R100")
                    {
                        data.Resistance100 = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name.Length >= 12 && item.Name.Substring(0, 12) == "curve_entry_")
                    {
                        TempSensorData.TempCurvePoint tcp = null;
                        // The digit after curve_entry_ is the point index, and the character at
                        // position 14 chooses the field: curve_entry_3_R sets the resistance of
                        // point 3, and any other letter sets its temperature.
                        int index = Convert.ToInt32(item.Name.Substring(12, 1));
                        // Resistance and temperature entries with the same index share one point,
                        // created by whichever entry comes first.
                        if (data.TempCurve.ContainsKey(index))
                        {
                            tcp = data.TempCurve[index];
                        }
                        else
                        {
                            tcp = new TempSensorData.TempCurvePoint();
                            data.TempCurve.Add(index, tcp);
                        }

                        // An index at or above MAXTEMPPOINTS still adds a point to TempCurve, but
                        // no value is stored in it.
                        if (index < TempSensorData.MAXTEMPPOINTS)
                        {
                            int value = Convert.ToInt32(item.InnerText);
                            if (item.Name.Substring(14, 1) == "R")
                            {
                                tcp.CurveResistance = value;
                            }
                            else
                            {
                                tcp.CurveTemperature = value;
                            }
                        }
                    }
                }

                item = item.NextSibling;
            }
        }


        private void GetLinearUnitData(LinearUnitData data, XmlNode node)
        {
            XmlNode item = node.FirstChild;
            while (item != null)
            {
                if (item.NodeType != XmlNodeType.Comment)
                {
                    if (item.Name == "name")
                    {
                        data.Name = item.InnerText;
                    }
                    else if (item.Name.Length == 7 && item.Name.Substring(0, 5) == "name_")
                    {
                        string language = item.Name.Substring(5, 2);
                        data.Translations.Add(language, item.InnerText);
                    }
                    else if (item.Name == "prodno_linearunit")
                    {
                        data.ProductNumber = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "maxtorque")
                    {
                        // Scaled by 1000 in the file, e.g. maxtorque 1500 gives 1.5; the feed
                        // constant, control gains and times, dead range and following error are
                        // divided the same way.
                        data.MaximumTorque = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "maxspeed")
                    {
                        // Speed, acceleration, positions, security distance and ident speed are
                        // taken without scaling.
                        data.MaximumSpeed = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "maxaccel")
                    {
                        data.MaximumAcceleration = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "feedconstant")
                    {
                        data.FeedConstant = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "minpos")
                    {
                        data.MinimumPosition = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "maxpos")
                    {
                        data.MaximumPosition = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "speedcontrolgain")
                    {
                        data.SpeedControlGain = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "speedcontroltime")
                    {
                        data.SpeedControlTime = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "poscontrolgain")
                    {
                        data.PositionControlGain = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "poscontroldeadrange")
                    {
                        data.PositionControlDeadRange = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "maxfollowingerror")
                    {
                        data.MaximumFollowingError = Convert.ToInt32(item.InnerText)/1000.0;
                    }
                    else if (item.Name == "securitydistance")
                    {
                        data.SecurityDistance = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "identspeed")
                    {
                        data.LinearIdentSpeed = Convert.ToInt32(item.InnerText);
                    }
                }

                item = item.NextSibling;
            }
        }


        private void GetGearboxUnitData(GearboxUnitData data, XmlNode node)
        {
            XmlNode item = node.FirstChild;
            while (item != null)
            {
                if (item.NodeType != XmlNodeType.Comment)
                {
                    if (item.Name == "name")
                    {
                        data.Name = item.InnerText;
                    }
                    else if (item.Name.Length == 7 && item.Name.Substring(0, 5) == "name_")
                    {
                        string language = item.Name.Substring(5, 2);
                        data.Translations.Add(language, item.InnerText);
                    }
                    else if (item.Name == "prodno_gearbox")
                    {
                        data.ProductNumber = Convert.ToInt32(item.InnerText);
                    }
                    else if (item.Name == "gearreduction")
                    {
                        // The only fractional field; it is parsed with invariant culture, so "3.5"
                        // reads as 3.5 whatever the system locale.
                        data.GearReduction = Convert.ToDouble(item.InnerText, CultureInfo.InvariantCulture);
                    }
                }

                item = item.NextSibling;
            }
        }


        public List<MotorData> ReadMotors(int language)
        {
            List<MotorData> items = new List<MotorData>();

            // Indexing an XmlNode by name returns its first child element with that name, or null;
            // a missing Motors section yields an empty list.
            XmlElement root = motordoc["ITEM_MotorData"];
            XmlElement motorElement = root["Motors"];
            if (motorElement != null)
            {
                XmlNode item = motorElement.FirstChild;
                while (item != null)
                {
                    // Only element children become records; whitespace, text and comments between
                    // them are skipped.
                    if (item.NodeType == XmlNodeType.Element)
                    {
                        MotorData data = new MotorData();
                        GetMotorData(data, item);
                        items.Add(data);
                    }

                    item = item.NextSibling;
                }
            }

            return items;
        }


        public List<TempSensorData> ReadTempSensors()
        {
            List<TempSensorData> items = new List<TempSensorData>();

            XmlElement root = motordoc["ITEM_MotorData"];
            XmlElement motorElement = root["TempSensors"];
            if (motorElement != null)
            {
                XmlNode item = motorElement.FirstChild;
                while (item != null)
                {
                    if (item.NodeType == XmlNodeType.Element)
                    {
                        TempSensorData data = new TempSensorData();
                        GetTempSensorData(data, item);
                        // Each sensor gets its list position as product number: the first is 0,
                        // the second 1.
                        data.ProductNumber = items.Count;
                        items.Add(data);
                    }

                    item = item.NextSibling;
                }
            }

            return items;
        }


        public List<LinearUnitData> ReadLinearUnits(int language)
        {
            List<LinearUnitData> items = new List<LinearUnitData>();

            XmlElement root = motordoc["ITEM_MotorData"];
            // Same walk as ReadMotors, over the LinearUnits section.
            XmlElement motorElement = root["LinearUnits"];
            if (motorElement != null)
            {
                XmlNode item = motorElement.FirstChild;
                while (item != null)
                {
                    if (item.NodeType == XmlNodeType.Element)
                    {
                        LinearUnitData data = new LinearUnitData();
                        GetLinearUnitData(data, item);
                        items.Add(data);
                    }

                    item = item.NextSibling;
                }
            }

            return items;
        }


        public List<GearboxUnitData> ReadGearboxUnits(int language)
        {
            List<GearboxUnitData> items = new List<GearboxUnitData>();

            XmlElement root = motordoc["ITEM_MotorData"];
            // Same walk as ReadMotors, over the GearboxUnits section.
            XmlElement motorElement = root["GearboxUnits"];
            if (motorElement != null)
            {
                XmlNode item = motorElement.FirstChild;
                while (item != null)
                {
                    if (item.NodeType == XmlNodeType.Element)
                    {
                        GearboxUnitData data = new GearboxUnitData();
                        GetGearboxUnitData(data, item);
                        items.Add(data);
                    }

                    item = item.NextSibling;
                }
            }

            return items;
        }


        /// <summary>
        /// Called once per spec line with the shared VARIABLE object; a missing subindex or a
        /// non-numeric word throws, which ReadFile turns into BadFormat.
        /// </summary>
        private void SetObjectIndexfromString(ComObject Obj, string str)
        {
            // Splits into at most four words: hex index, hex subindex, an optional decimal value
            // and an optional data size. For example "6040 00 15 2" gives index 0x6040, subindex
            // 0, value 15 and the word flag.
            string[] words = str.Split(new char[] {' '}, 4);
            // The cast keeps the low 16 bits, so indices above 7FFF become negative shorts; the X4
            // format in ReadFile still prints them as four hex digits.
            Obj.Index = (short)Convert.ToInt32(words[0], 16);
            Obj.SubIndex = (byte)Convert.ToInt32(words[1], 16);
            // The size flags and value are cleared first because the VARIABLE object is reused for
            // every spec, so settings from the previous line do not carry over.
            Obj.Flags &= ~ComStatusFlags.DATASIZEBYTE;
            Obj.Flags &= ~ComStatusFlags.DATASIZEWORD;
            Obj.Value = 0;
            if (words.Length > 2)
            {
                Obj.Value = Convert.ToInt32(words[2]);
            }
            if (words.Length > 3)
            {
                int datasize = Convert.ToInt32(words[3]);
                // Only 1 or 2 sets a size flag; any other number leaves both flags cleared.
                if (datasize == 1)
                {
                    Obj.Flags |= ComStatusFlags.DATASIZEBYTE;
                }
                else if (datasize == 2)
                {
                    Obj.Flags |= ComStatusFlags.DATASIZEWORD;
                }
            }
        }

        private Version ParseVersionString(string input)
        {
            // Version.Parse needs at least two components, so a bare "1" is mapped to 1.0, which
            // passes ReadFile's 2.1.0 limit.
            if (input == "1")
            {
                return new Version(1, 0);
            }
            else
            {
                return Version.Parse(input);
            }
        }
    }
}
