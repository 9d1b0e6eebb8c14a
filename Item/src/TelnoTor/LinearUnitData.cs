/*
 * Plain data record describing one linear unit: feed constant, limits for torque, speed,
 * acceleration and position, control gains and times, following-error and security-distance
 * values, an ident speed, and a string-keyed names dictionary. The public int fields are not
 * checked here.
 */
using System.Collections.Generic;

namespace TelnoTor {
    public class LinearUnitData {
        public string name;
        public int itemnr;
        public int feedconstant;
        public int maxtorque;
        public int maxspeed;
        public int maxaccel;
        public int minpos;
        public int maxpos;
        public int speedcontrolgain;
        public int speedcontroltime;
        public int poscontrolgain;
        public int poscontroldeadrange;
        public int maxfollowingerror;
        public int securitydistance;
        public int identspeed;
        public Dictionary<string, string> Names { get; private set; } = new Dictionary<string, string>();
    };
}
