/*
 * Plain data record for a temperature sensor: a linear switch, short-circuit and wire-break
 * values, two reference resistances, a curve of MAXTEMPPOINTS resistance and temperature pairs,
 * and a names dictionary.
 */
using System.Collections.Generic;

namespace TelnoTor {
    public class TempSensorData {
        public const int MAXTEMPPOINTS = 10;
        public string name;
        public int itemnr;
        public bool Linear;
        public int short_circuit;
        public int wire_break;
        public int Resistance25;
        public int Resistance100;
        public int[] CurveResistance;
        public int[] CurveTemperature;

        public Dictionary<string, string> Names { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// Both curve arrays are allocated with MAXTEMPPOINTS (10) zeroed entries, so unused points
        /// read as 0.
        /// </summary>
        public TempSensorData() {
            CurveResistance = new int[MAXTEMPPOINTS];
            CurveTemperature = new int[MAXTEMPPOINTS];
        }
    };
}
