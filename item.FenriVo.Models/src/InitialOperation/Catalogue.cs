namespace item.FenriVo.Models.InitialOperation
{
    /// <summary>
    /// A motor of the product catalogue, identified by its item number.
    /// </summary>
    public class MotorData
    {
        public int ItemNumber { get; set; }

        public bool HasAbsoluteEncoder { get; set; }

        public bool DigitalTemperature { get; set; }

        public bool DigitalTemperatureType { get; set; }

        public bool Direction { get; set; }
    }

    public class LinearUnit
    {
        public int ItemNumber { get; set; }
    }

    public class GearBox
    {
        public int ItemNumber { get; set; }
    }

    public class SensorUnit
    {
        public int ItemNumber { get; set; }
    }
}
