namespace item.FenriVo.Models.Parameters
{
    public class SetPoint
    {
    }
}

namespace item.FenriVo.Models.Parameters.IO
{
    public class AnalogInput
    {
    }

    public class AnalogOutput
    {
    }

    public class DigitalInput
    {
    }

    public class DigitalOutput
    {
    }
}

namespace item.FenriVo.Models.Parameters.Safety
{
    public class SafetyParameters
    {
    }

    public class SafetyModule
    {
    }

    public class SafetyMonitoring
    {
    }

    public class ErrorManagement
    {
    }
}

namespace item.FenriVo.Models.Dashboard
{
    public class DashboardWizard
    {
    }

    public class StatusModel
    {
    }

    public class ActualValues
    {
    }

    public class Oscilloscope
    {
    }

    public class IOMonitor
    {
    }
}

namespace item.FenriVo.Models.FileWizard
{
    public class FileWizard
    {
    }
}

namespace item.FenriVo.Models.SidebarItems
{
    public class SystemReport
    {
    }
}

namespace item.FenriVo.Models.CommandLine
{
    /// <summary>
    /// A value to write to a controller object addressed by index and subindex.
    /// </summary>
    public class CommandLineInput
    {
        public short Index { get; set; }

        public byte Subindex { get; set; }

        public int Value { get; set; }
    }

    /// <summary>
    /// The value read from a controller object addressed by index and subindex.
    /// </summary>
    public class CommandLineResult
    {
        public short Index { get; set; }

        public byte Subindex { get; set; }

        public int Value { get; set; }
    }
}
