/*
 * Plain data record for one gearbox unit, holding its gear reduction and a string-keyed dictionary
 * of extra names.
 */
using System.Collections.Generic;

namespace TelnoTor {
    public class GearboxUnitData {
        public string name;
        public int itemnr;
        public double gearreduction;
        public Dictionary<string, string> Names { get; private set; } = new Dictionary<string, string>();
    };

}
