/*
 * Stores a temperature sensor curve keyed by point index and serializes it as CurvePoint elements
 * carrying Index, Resistance and Temperature attributes. ReadXml skips the start tag, adds one
 * point per element until the closing tag, then consumes that tag. A repeated index makes Add
 * throw an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace Item.Ralvitia.ObjectService
{
    #region TempCurve

    [XmlRoot("TempCurves")]
    public class TempCurveTable : Dictionary<int, TempSensorData.TempCurvePoint>, IXmlSerializable
    {
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            foreach (int key in this.Keys)
            {
                writer.WriteStartElement("CurvePoint");
                writer.WriteAttributeString("Index", key.ToString());
                writer.WriteAttributeString("Resistance", this[key].CurveResistance.ToString());
                writer.WriteAttributeString("Temperature", this[key].CurveTemperature.ToString());
                writer.WriteEndElement();
            }
        }

        public void ReadXml(XmlReader reader)
        {
            bool IsEmptyElement = reader.IsEmptyElement; reader.Read();
            if (IsEmptyElement) return;
            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.HasAttributes)
                {
                    int index = Int32.Parse(reader.GetAttribute("Index"));
                    // All three attributes are parsed as integers, so a value written with a
                    // fraction, such as 12.5, throws a FormatException here.
                    int resist = Int32.Parse(reader.GetAttribute("Resistance"));
                    int temp = Int32.Parse(reader.GetAttribute("Temperature"));
                    this.Add(index, new TempSensorData.TempCurvePoint() { CurveResistance = resist, CurveTemperature = temp });
                    reader.Read();
                    reader.MoveToContent();
                }
            }

            reader.ReadEndElement();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }
    }
#endregion
}
