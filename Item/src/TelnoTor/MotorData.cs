/*
 * Plain data record for one motor: connection and pole data, current and offset values, torque
 * constant, maximum speed, three temperature-control switches with their limits, a sensor name,
 * and a string-keyed names dictionary. The public fields are not checked.
 */
using System.Collections.Generic;

namespace TelnoTor {
    public class MotorData {
        public string name;
        public int itemnr;
        public int connection;
        public int pole_number;
        public int i_nenn_mA;
        public int i_max_mA;
        public int w_offset_d10;
        public int k_nm_per_A_100;
        public int n_max;
        public bool phase_index;
        public bool temp_ctrl_dig;
        public bool temp_ctrl_ana;
        public bool temp_ctrl_opener;
        public int temp_ctrl_limit;
        public int motor_temp_warn;
        public string sensorname;
        public Dictionary<string, string> Names { get; private set; } = new Dictionary<string, string>();
    };

}
