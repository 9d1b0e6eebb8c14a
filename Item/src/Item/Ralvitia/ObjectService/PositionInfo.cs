/*
 * Holds one positioning record in engineering units and serializes it to XML as a "Position"
 * element. Raw controller data comes in through CreateFromControllerPosition and goes back out
 * through ConvertToControllerPosition. Both directions pass each field through
 * ComObject.ConvertValue with the same feed and torque constants, so callers should use matching
 * constants for a pair of calls. Clone gives an independent copy for editing. The two control
 * words are kept as enum fields in memory, and only their integer mirrors reach the XML.
 */
using System;
using System.ComponentModel;

using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;




namespace Item.Ralvitia.ObjectService
{
    /// <summary>
    /// XmlSerializer builds instances through the implicit public parameterless constructor, so
    /// adding a constructor with parameters needs an explicit parameterless one as well.
    /// </summary>
    [XmlType(TypeName = "Position")]
    public class PositionInfo
    {
        /// <summary>
        /// Held as enum flags in memory but excluded from XML; the Int32 mirror properties below
        /// are what get serialized.
        /// </summary>
        [XmlIgnore] public PositionModeConfig590 Controlword;
        /// <summary>
        /// Same arrangement as Controlword, but typed by a different flags enum, so the two words
        /// are never cast through the same type.
        /// </summary>
        [XmlIgnore] public PositionModeConfig5A3 Controlword2;

        /// <summary>
        /// Written as an attribute of the Position element rather than as a child element. On load
        /// from the controller it comes from the caller's Index argument, not from the raw data,
        /// and ConvertToControllerPosition does not write it back.
        /// </summary>
        [XmlAttribute] public Int32 Index;
        
        
        /// <summary>
        /// Serializes Controlword as a plain integer, so values that are not named enum members
        /// still round-trip through the file.
        /// </summary>
        [XmlElement("Controlword")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public Int32 ControlwordInt32 { get { return (int)Controlword; } set { Controlword = (PositionModeConfig590)value; } }



        /// <summary>
        /// Same integer mirror for Controlword2; setting it from XML overwrites the enum field
        /// directly.
        /// </summary>
        [XmlElement("Controlword2")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public Int32 Controlword2Int32 { get { return (int)Controlword2; } set { Controlword2 = (PositionModeConfig5A3)value; } }

        /// <summary>
        /// Passed through the TORQUEFEEDFORWARD conversion with scale 1 in both directions, so
        /// FeedConstant never affects it.
        /// </summary>
        public Double CurrentGain;
        /// <summary>
        /// One value built from two raw words: EndposHigh and EndposLow are combined in a single
        /// POSH conversion. Going back, the same double is converted twice, once as POSH and once
        /// as POSL, to produce the two halves.
        /// </summary>
        public Double Endpos;
        public Double Speed;
        public Double Endspeed;
        public Double Accel;
        public Double Decel;
        /// <summary>
        /// Uses the single-word POS unit, not the POSH/POSL pair, but is still scaled by
        /// FeedConstant like Endpos.
        /// </summary>
        public Double TriggerRemainingDistance;
        /// <summary>
        /// This and the other time fields (StartDelay, JerkFree, ToleranceTime) use the TIME unit
        /// with scale 1 in both directions.
        /// </summary>
        public Double TriggerRemainingTime;
        public Double StartDelay;
        public Double JerkFree;
        /// <summary>
        /// The only field whose conversion receives TorqueConstant as well as FeedConstant, so a
        /// change to either constant alters it.
        /// </summary>
        public Double TorqueThreshold;
        public Double ToleranceTime;
        /// <summary>
        /// Copied unchanged in both directions without unit conversion.
        /// </summary>
        public Int32 Successor;

        /// <summary>
        /// Field-by-field copy; every field is a value type, so the copy shares nothing with the
        /// source. A new field must be added here as well.
        /// </summary>
        public PositionInfo Clone()
        {
            PositionInfo clone = new PositionInfo()
            {
                Index = this.Index,
                Controlword = this.Controlword,
                Controlword2 = this.Controlword2,
                CurrentGain = this.CurrentGain,
                Endpos = this.Endpos,
                Speed = this.Speed,
                Endspeed = this.Endspeed,
                Accel = this.Accel,
                Decel = this.Decel,
                TriggerRemainingDistance = this.TriggerRemainingDistance,
                TriggerRemainingTime = this.TriggerRemainingTime,
                StartDelay = this.StartDelay,
                JerkFree = this.JerkFree,
                TorqueThreshold = this.TorqueThreshold,
                ToleranceTime = this.ToleranceTime,
                Successor = this.Successor
            };
            return clone;
        }
        /// <summary>
        /// Builds engineering-unit values from raw controller values. Position, speed, acceleration
        /// and torque are scaled by FeedConstant, torque also by TorqueConstant; the time fields
        /// and CurrentGain use scale 1.
        /// </summary>
        internal static PositionInfo CreateFromControllerPosition(int Index, ControllerPositionInfo Data, double FeedConstant, double TorqueConstant)
        {
            // The control words are cast straight from int, so bit patterns without a named enum
            // member are kept. No try block surrounds this initializer, so an exception from
            // ConvertValue reaches the caller here, unlike the reverse conversion.
            PositionInfo clone = new PositionInfo()
            {
                Index = Index,
                Controlword = ((PositionModeConfig590)Data.Controlword),
                Controlword2 = ((PositionModeConfig5A3)Data.Controlword2),
                CurrentGain = (double)ComObject.ConvertValue(ComUnitType.TORQUEFEEDFORWARD, ComUnitType.NONE, Data.CurrentGain, 0, 1, 1),
                Endpos = (double)ComObject.ConvertValue(ComUnitType.POSH, ComUnitType.NONE, Data.EndposHigh, Data.EndposLow, FeedConstant, 1),
                Speed = (double)ComObject.ConvertValue(ComUnitType.SPEED, ComUnitType.NONE, Data.Speed, 0, FeedConstant, 1),
                Endspeed = (double)ComObject.ConvertValue(ComUnitType.SPEED, ComUnitType.NONE, Data.Endspeed, 0, FeedConstant, 1),
                Accel = (double)ComObject.ConvertValue(ComUnitType.ACCEL, ComUnitType.NONE, Data.Accel, 0, FeedConstant, 1),
                Decel = (double)ComObject.ConvertValue(ComUnitType.ACCEL, ComUnitType.NONE, Data.Decel, 0, FeedConstant, 1),
                TriggerRemainingDistance = (double)ComObject.ConvertValue(ComUnitType.POS, ComUnitType.NONE, Data.TriggerRemainingDistance, 0, FeedConstant, 1),
                TriggerRemainingTime = (double)ComObject.ConvertValue(ComUnitType.TIME, ComUnitType.NONE, Data.TriggerRemainingTime, 0, 1, 1),
                StartDelay = (double)ComObject.ConvertValue(ComUnitType.TIME, ComUnitType.NONE, Data.StartDelay, 0, 1, 1),
                JerkFree = (double)ComObject.ConvertValue(ComUnitType.TIME, ComUnitType.NONE, Data.JerkFree, 0, 1, 1),
                TorqueThreshold = (double)ComObject.ConvertValue(ComUnitType.TORQUE, ComUnitType.NONE, Data.TorqueThreshold, 0, FeedConstant, TorqueConstant),
                ToleranceTime = (double)ComObject.ConvertValue(ComUnitType.TIME, ComUnitType.NONE, Data.ToleranceTime, 0, 1, 1),
                Successor = Data.Successor
            };
            return clone;
        }

        /// <summary>
        /// Inverse of CreateFromControllerPosition. Any exception from a conversion or cast makes
        /// the whole result null, so callers must check for null before writing to the controller.
        /// </summary>
        internal static ControllerPositionInfo ConvertToControllerPosition(PositionInfo Data, double FeedConstant, double TorqueConstant)
        {
            // The try spans the whole initializer, so a failure in any single field discards the
            // values already converted. The caller gets null, not a partly filled record.
            try
            {
                // Control words go back as their raw integer values.
                ControllerPositionInfo clone = new ControllerPositionInfo()
                {
                    Controlword = (int)Data.Controlword,
                    Controlword2 = (int)Data.Controlword2,
                    CurrentGain = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.TORQUEFEEDFORWARD, Data.CurrentGain, 0, 1, 1),
                    EndposHigh = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.POSH, Data.Endpos, 0, FeedConstant, 1),
                    EndposLow = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.POSL, Data.Endpos, 0, FeedConstant, 1),
                    Speed = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.SPEED, Data.Speed, 0, FeedConstant, 1),
                    Endspeed = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.SPEED, Data.Endspeed, 0, FeedConstant, 1),
                    Accel = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.ACCEL, Data.Accel, 0, FeedConstant, 1),
                    Decel = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.ACCEL, Data.Decel, 0, FeedConstant, 1),
                    TriggerRemainingDistance = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.POS, Data.TriggerRemainingDistance, 0, FeedConstant, 1),
                    TriggerRemainingTime = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.TIME, Data.TriggerRemainingTime, 0, 1, 1),
                    StartDelay = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.TIME, Data.StartDelay, 0, 1, 1),
                    JerkFree = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.TIME, Data.JerkFree, 0, 1, 1),
                    TorqueThreshold = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.TORQUE, Data.TorqueThreshold, 0, FeedConstant, TorqueConstant),
                    ToleranceTime = (int)ComObject.ConvertValue(ComUnitType.NONE, ComUnitType.TIME, Data.ToleranceTime, 0, 1, 1),
                    Successor = Data.Successor
                };
                return clone;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
