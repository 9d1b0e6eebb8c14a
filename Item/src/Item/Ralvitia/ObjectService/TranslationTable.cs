/*
 * Stores language-to-text pairs and serializes them as Translation elements with Language and
 * Localized attributes. ReadXml adds one pair per element that has attributes, reads past other
 * nodes such as whitespace, and consumes the closing tag. A repeated language throws an
 * ArgumentException, a missing Language gives a null key that Add rejects, and a missing Localized
 * is stored as null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace Item.Ralvitia.ObjectService
{
    #region Translation

    [XmlRoot("Translations")]
    public class TranslationTable : Dictionary<string, string>, IXmlSerializable
    {
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            foreach (string key in this.Keys)
            {
                writer.WriteStartElement("Translation");
                writer.WriteAttributeString("Language", key);
                writer.WriteAttributeString("Localized", this[key]);
                writer.WriteEndElement();
            }
        }

        public void ReadXml(XmlReader reader)
        {
            bool IsEmptyElement = reader.IsEmptyElement; 
            
            reader.Read();
            
            if (IsEmptyElement) return;
            
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.HasAttributes)
                {
                    string Language = reader.GetAttribute("Language");
                    string Localized = reader.GetAttribute("Localized");
                    this.Add(Language, Localized);
                    reader.Read();
                    reader.MoveToContent();
                }
                else
                {
                    reader.Read();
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
