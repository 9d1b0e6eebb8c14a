/*
 * Product catalog records (motors, temperature sensors, linear units, gearboxes and limit
 * switches) share a product number, a name and a table of translations. Each subclass Clone first
 * calls the generic base Clone<T> to create the instance and copy the shared fields, then copies
 * its own fields. itemProductData groups one list per product kind and is written and read as a
 * whole with XmlSerializer. Both load methods swallow every exception and return an empty catalog
 * instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace Item.Ralvitia.ObjectService
{
    #region Product Classes

    /// <summary>
    /// Base for every product kind. Its public fields plus Translations are what the generic
    /// Clone&lt;T&gt; copies.
    /// </summary>
    public class itemProduct
    {
        public int ProductNumber;
        public string Name;
        /// <summary>
        /// The new() constraint lets the caller's concrete type be created here, so a subclass gets
        /// an instance of its own type with the base fields filled in. The new instance's
        /// Translations table starts empty, so copying keys one by one cannot hit a duplicate.
        /// </summary>
        public T Clone<T>() where T : itemProduct,  new()
        {
            T result = new T();
            result.ProductNumber = this.ProductNumber;
            result.Name = this.Name;
            foreach (string translationKey in this.Translations.Keys)
            {
                result.Translations.Add(translationKey, this.Translations[translationKey]); 
            }
            return result;
        }
        /// <summary>
        /// Both keys and values are strings, so Clone&lt;T&gt; produces an independent table rather
        /// than a shared one.
        /// </summary>
        public TranslationTable Translations = new TranslationTable();
    }

    public class MotorData : itemProduct
    {
        // Original 

        public int PolePairs;
        public double NominalCurrent_A;
        public double MaximumCurrent_A;
        public string AngleEncoder;
        public double AngleEncoderOffset;
        public double TorqueConstant;
        public double MaximumSpeed;
        public bool Direction;
        public bool DigitalTemperature;
        public bool AnalogTemperature;
        public bool DigitalTemperatureType;
        public double AnalogTemperatureLimit;
        public double MotorTemperatureWarning;
        public string SensorName;
        public double CurrentGain;
        public double CurrentTime;
        public double SpeedFilter;
        public bool HasAbsoluteEncoder;
        public bool HasMotorBrake;

        // Calculated
        [XmlIgnore]
        public double DrehzahlgrenzePositiv;
        [XmlIgnore]
        public double DrehzahlgrenzeNegativ;
        [XmlIgnore]
        public double Durchdrehschutz;
        [XmlIgnore]
        public double CalculatedMaximumCurrent_A;

        /// <summary>
        /// Copies every MotorData field, including the ignored calculated ones, on top of the
        /// shared fields copied by Clone&lt;T&gt;.
        /// </summary>
        public MotorData Clone()
        {
            MotorData result = this.Clone<MotorData>();
            result.PolePairs = PolePairs;
            result.NominalCurrent_A = NominalCurrent_A;
            result.MaximumCurrent_A = MaximumCurrent_A;
            result.AngleEncoder = AngleEncoder;
            result.AngleEncoderOffset = AngleEncoderOffset;
            result.TorqueConstant = TorqueConstant;
            result.MaximumSpeed = MaximumSpeed;
            result.Direction = Direction;
            result.DigitalTemperature = DigitalTemperature;
            result.AnalogTemperature = AnalogTemperature;
            result.DigitalTemperatureType = DigitalTemperatureType;
            result.AnalogTemperatureLimit = AnalogTemperatureLimit;
            result.MotorTemperatureWarning = MotorTemperatureWarning;
            result.SensorName = SensorName;
            result.CurrentGain = CurrentGain;
            result.CurrentTime =CurrentTime;
            result.SpeedFilter = SpeedFilter;
            result.HasAbsoluteEncoder = HasAbsoluteEncoder;
            result.HasMotorBrake = HasMotorBrake;
            result.DrehzahlgrenzePositiv = DrehzahlgrenzePositiv;
            result.DrehzahlgrenzeNegativ = DrehzahlgrenzeNegativ;
            result.Durchdrehschutz = Durchdrehschutz;
            result.CalculatedMaximumCurrent_A = CalculatedMaximumCurrent_A;
            return result;
        }
    }

    public class TempSensorData : itemProduct
    {
        public static int MAXTEMPPOINTS = 10;
        /// <summary>
        /// One point of a resistance-to-temperature curve, stored in TempCurveTable under its
        /// index.
        /// </summary>
        public class TempCurvePoint
        {
            public double CurveResistance;
            public double CurveTemperature;
            public TempCurvePoint Clone()
            {
                TempCurvePoint result = new TempCurvePoint();
                result.CurveResistance = this.CurveResistance;
                result.CurveTemperature = this.CurveTemperature;
                return result;
            }
        }
        public TempCurveTable TempCurve = new TempCurveTable();
        
        public bool IsLinear;
        public double ShortCircuit;
        public double WireBreak;
        public double Resistance25;
        public double Resistance100;
        /// <summary>
        /// Curve points are cloned one by one, so changing a point in the copy does not affect the
        /// original.
        /// </summary>
        public TempSensorData Clone()
        {
            TempSensorData result = this.Clone<TempSensorData>();
            result.IsLinear=this.IsLinear;
            result.ShortCircuit =this.ShortCircuit;
            result.WireBreak = WireBreak;
            result.Resistance25=this.Resistance25;
            result.Resistance100 = this.Resistance100;
            foreach (int index in this.TempCurve.Keys)
            {
                result.TempCurve.Add(index, this.TempCurve[index].Clone());
            }
            return result;
        }
    }

    public class LinearUnitData : itemProduct
    {
        public double MaximumTorque;
        public double MaximumSpeed;
        public double MaximumAcceleration;
        public double MinimumPosition;
        public double MaximumPosition;
        public double SpeedControlGain;
        public double SpeedControlTime;
        public double PositionControlGain;
        public double PositionControlDeadRange;
        public double MaximumFollowingError;
        public double SecurityDistance;
        public double LinearIdentSpeed;
        /// <summary>
        /// Used when a catalog entry has no FeedConstant element, because XmlSerializer keeps field
        /// initializer values for missing elements.
        /// </summary>
        public double FeedConstant = 100;
        public int TransmissionPositions;

        public LinearUnitData Clone()
        {
            LinearUnitData result = this.Clone<LinearUnitData>();
            result.FeedConstant = this.FeedConstant;
            result.MaximumTorque = this.MaximumTorque;
            result.MaximumSpeed = this.MaximumSpeed;
            result.MaximumAcceleration = this.MaximumAcceleration;
            result.MinimumPosition = this.MinimumPosition;
            result.MaximumPosition = this.MaximumPosition;
            result.SpeedControlGain = this.SpeedControlGain;
            result.SpeedControlTime = this.SpeedControlTime;
            result.PositionControlGain = this.PositionControlGain;
            result.PositionControlDeadRange = this.PositionControlDeadRange;
            result.MaximumFollowingError = this.MaximumFollowingError;
            result.SecurityDistance = this.SecurityDistance;
            result.LinearIdentSpeed = this.LinearIdentSpeed;
            result.TransmissionPositions = this.TransmissionPositions;
            return result;
        }
    }

    public class GearboxUnitData : itemProduct
    {
        /// <summary>
        /// A missing GearReduction element leaves a ratio of 1.0.
        /// </summary>
        public double GearReduction = 1.0;

        public GearboxUnitData Clone()
        {
            GearboxUnitData result = this.Clone<GearboxUnitData>();
            result.GearReduction = this.GearReduction;
            return result;
        }
    }

    public class LimitSwitchData : itemProduct
    {
        public bool IsOpener;
        public LimitSwitchData Clone()
        {
            LimitSwitchData result = this.Clone<LimitSwitchData>();
            result.IsOpener = this.IsOpener;
            return result;
        }
    }


    /// <summary>
    /// Root of the catalog file. The three attributes are written on the root element; each list
    /// becomes a wrapped element with one child per product.
    /// </summary>
    public class itemProductData
    {
        [XmlAttribute]
        public int FileVersion;

        [XmlAttribute]
        public string FileWriter = "";
        [XmlAttribute]
        public string FileDate = "";

        public List<MotorData> MotorList = new List<MotorData>();
        public List<TempSensorData> SensorList = new List<TempSensorData>();
        public List<LinearUnitData> LinearUnitList = new List<LinearUnitData>();
        public List<GearboxUnitData> GearboxUnitList = new List<GearboxUnitData>();
        public List<LimitSwitchData> LimitSwitchList = new List<LimitSwitchData>();

        /// <summary>
        /// The file is overwritten. The returned text comes from the writer's ToString, not from
        /// the XML content.
        /// </summary>
        public string SerializeToXML(string filename)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(itemProductData));
            using (TextWriter writer = new StreamWriter(filename))
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Any failure, whether a missing file or a schema mismatch, yields a new empty catalog, so
        /// callers cannot tell an error from a catalog with no products.
        /// </summary>
        public static itemProductData DeserializeFromXML(string filename)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(itemProductData));
                using (StreamReader reader = new StreamReader(filename))
                {
                    return (itemProductData)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return new itemProductData();
            }
        }

        /// <summary>
        /// Disposing the StreamReader also closes StreamData, so the caller's stream cannot be
        /// reused afterwards.
        /// </summary>
        public static itemProductData DeserializeFromXML(Stream StreamData)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(itemProductData));
                using (StreamReader reader = new StreamReader(StreamData))
                {
                    return (itemProductData)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
                return new itemProductData();
            }
        }
    }
    #endregion


}
