using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace item.FenriVo.Tests
{
    /// <summary>
    /// Starts the controller stand-in (stubs/ControllerStandIn) as its own process on free ports of
    /// 127.0.0.1 and kills it on Dispose. Send passes one protocol command through its stdin, so a
    /// test can look at and change the controller.
    /// </summary>
    public sealed class ControllerStandInProcess : IDisposable
    {
        readonly Process process;
        readonly object locker = new object();

        public int UdpPort { get; }
        public int UsbPort { get; }
        /// <summary>The pseudo-terminal to open as serial port; null unless started with serial.</summary>
        public string SerialPort { get; }

        /// <param name="udpPort">0 = any free port.</param>
        public ControllerStandInProcess(int udpPort = 0, bool serial = false)
        {
            string exe = TestPaths.Built("bin", "ControllerStandIn.exe");
            string args = string.Format("\"{0}\" --udp {1} --usb 0", exe, udpPort);
            if (serial)
            {
                SerialPort = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
                args += " --serial \"" + SerialPort + "\"";
            }
            process = Process.Start(new ProcessStartInfo("mono", args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            string ready = process.StandardOutput.ReadLine() ?? "";   // "ready udp=<port> usb=<port>"
            if (!ready.StartsWith("ready "))
                throw new InvalidOperationException("controller stand-in did not start: " + ready);
            string[] parts = ready.Split(' ', '=');
            UdpPort = int.Parse(parts[2]);
            UsbPort = int.Parse(parts[4]);
        }

        /// <summary>Sends one command (without '\r'); returns the reply without '\r', empty if none.</summary>
        public string Send(string command)
        {
            lock (locker)
            {
                process.StandardInput.WriteLine(command);
                return process.StandardOutput.ReadLine();
            }
        }

        /// <summary>The value of a controller object, read as "OR:[k:]NNNN".</summary>
        public int Read(int number, int sub = 0)
        {
            string reply = Send(sub == 0 ? string.Format("OR:{0:X4}", number) : string.Format("OR:{0}:{1:X4}", sub, number));
            return (int)uint.Parse(reply.Substring(5), NumberStyles.HexNumber);
        }

        public void Write(int number, int value, int sub = 0)
        {
            Send(sub == 0 ? string.Format("OW:{0:X4}:{1:X8}", number, value) : string.Format("OW:{0}:{1:X4}:{2:X8}", sub, number, value));
        }

        /// <summary>Stops (SIGSTOP) and continues (SIGCONT) the process: meanwhile nothing is answered.</summary>
        public void Pause() => Signal("STOP");
        public void Resume() => Signal("CONT");

        void Signal(string name)
        {
            using (var kill = Process.Start(new ProcessStartInfo("kill", "-" + name + " " + process.Id) { UseShellExecute = false }))
                kill.WaitForExit();
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
            if (SerialPort != null)
                File.Delete(SerialPort);
        }
    }
}
