/*
 * Runs the service as the program builds it, through the Ninject kernel and ServiceModule, against
 * a controller process on the configured UDP port, plus one telegram test over USB. Each test
 * instance starts its own controller process and service. Dispose shuts the service down, disposes
 * the controller and pauses for a second. Both classes share the ObjectService collection, so
 * xUnit runs them one after another and never two services at once. Tests connect, act through the
 * service, then poll registers or model values with WaitUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using item.FenriVo.Interop;
using item.FenriVo.Models.CommandLine;
using item.FenriVo.Models.Positioning;
using item.FenriVo.Services;
using Ninject;
using Xunit;

namespace item.FenriVo.Tests
{
    /// <summary>
    /// The settings that point the service at the controller are the test assembly's App.config:
    /// every stand-in of the run listens on that UDP port.
    /// </summary>
    static class StandInSettings
    {
        /// <summary>
        /// Read once, when the type is first used; a missing or non-numeric setting throws there
        /// and fails every test that starts a controller.
        /// </summary>
        internal static readonly int UdpPort = int.Parse(AppSettings.Get("ControllerUdpPort"));

        internal static ControllerStandInProcess Start()
        {
            return new ControllerStandInProcess(UdpPort);
        }

        /// <summary>
        /// The device library keeps one service per process (its static SGlobals.App): the heartbeat of
        /// a disposed one may run for one more read timeout, so the next test waits for it.
        /// </summary>
        internal static void Stop(IServiceInterface service, ControllerStandInProcess controller)
        {
            service.ShutDown();
            controller.Dispose();
            Thread.Sleep(1000);
        }
    }

    /// <summary>
    /// The service as the program gets it (kernel over ServiceModule), pointed by the settings at the
    /// controller stand-in.
    /// </summary>
    [Collection("ObjectService")]
    public partial class ServiceInterfaceTests : IDisposable
    {
        /// <summary>
        /// Register numbers the tests read and write directly. Subindex 1 of Enable holds the
        /// command word: the command sits in its low 16 bits, and for waypoints the record number
        /// sits in its high 16 bits.
        /// </summary>
        const int DiginRefStart = 1128, IdentControl = 2016, EthernetConfig = 0x733, DigitalInputs = 0x44C, Enable = 16, Errors1 = 0x25C, SubErrorsIndex = 628, SubErrors = 629, HomingMethod = 0x23E, ResolverCommand = 490;

        readonly ControllerStandInProcess controller;
        readonly IServiceInterface service;
        /// <summary>
        /// Collects every TransmissionError message. The handler and every test that reads the list
        /// lock it, so additions and reads never overlap.
        /// </summary>
        readonly List<string> transmissionErrors = new List<string>();

        public ServiceInterfaceTests()
        {
            // xUnit builds a new instance for each test, so every test gets a fresh controller
            // process and a fresh service.
            controller = StandInSettings.Start();
            service = new StandardKernel(new ServiceModule()).Get<IServiceInterface>();
            service.TransmissionError += message => { lock (transmissionErrors) transmissionErrors.Add(message); };
        }

        public void Dispose()
        {
            StandInSettings.Stop(service, controller);
        }

        void Connect(ComDeviceType device = ComDeviceType.UDP)
        {
            var connected = new ManualResetEventSlim();
            // Subscribing before Connect makes sure an event raised during the call is not missed;
            // the wait allows up to 20 seconds.
            service.Connected += connected.Set;
            service.Connect(device);
            Assert.True(connected.Wait(20000), "not connected");
        }

        static void WaitUntil(Func<bool> condition, string what)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            // The condition is checked first, so one that is already true returns at once.
            // Otherwise it is polled every 20 ms, and the assertion fails with the given text
            // after 10 seconds.
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, what);
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void ConnectAndDisconnect()
        {
            // The status object is taken before connecting, so the test watches that same object
            // update to Connected.
            var status = service.GetConnectionNew().ConnectionStatus;
            Connect();
            Assert.True(service.IsConnected);
            WaitUntil(() => status.Value == (int)Models.System.ConnectionStatus.Connected, "connection status");

            var disconnected = new ManualResetEventSlim();
            // Subscribed before Disconnect so that an event raised during the call is caught.
            service.Disconnected += disconnected.Set;
            service.Disconnect();
            Assert.True(disconnected.Wait(5000));
            Assert.False(service.IsConnected);
        }

        [Fact]
        public void ModelValueReachesControllerAndControllerChangeReachesModel()
        {
            Connect();
            // Checks both directions: a model change must reach register 0x733, and a register
            // change must reach the model through polling.
            var ethernet = service.GetEthernet().EthernetConfig;
            ethernet.Value = 3;
            WaitUntil(() => controller.Read(EthernetConfig) == 3, "written to the controller");

            var inputs = service.GetCourseProgram().DigitalInputs;
            controller.Write(DigitalInputs, 0x60);
            WaitUntil(() => inputs.Value == 0x60, "read from the controller");
        }

        [Fact]
        public void PageModelsNamedAfterControllerObjectsAreBoundToThem()
        {
            Connect();
            // Every public property of each page model must be non-null once connected, which
            // shows each one has been bound to a controller object.
            Assert.All(new object[] { service.GetSafetyParameters(), service.GetSafetyModule(), service.GetSafetyMonitoring(), service.GetErrorManagement(),
                service.GetBrakingResistance(), service.GetAngleTransmitter(), service.GetPowerFactorControl(), service.GetAnalogInput(),
                service.GetAnalogOutput(), service.GetDigitalOutput() },
                model => Assert.All(model.GetType().GetProperties(), p => Assert.NotNull(p.GetValue(model))));

            service.GetDigitalInput().DiginRefStart.Value = 5;
            WaitUntil(() => controller.Read(DiginRefStart) == 5, "written to the controller");
        }

        [Fact]
        public async Task EnableControllerIsMappedByName()
        {
            // 004's EnableController is 11, the device library's 7: a cast would send nothing.
            Connect();
            await service.EnableController();
            // Subindex 1 reads 1 after enabling and 2 after disabling.
            Assert.Equal(1, controller.Read(Enable, 1));
            await service.DisableController();
            Assert.Equal(2, controller.Read(Enable, 1));
        }

        [Fact]
        public async Task ReferencingStartsOnTheController()
        {
            Connect();
            await service.EnableController();
            await service.StartReferencingNoMovement();
            Assert.Equal(34, controller.Read(HomingMethod));
            // Only the low 16 bits are compared, since the high half of the command word may hold
            // a record number, as in the waypoint test.
            Assert.Equal(0x22, controller.Read(Enable, 1) & 0xFFFF);

            // A zero point is stored (resolver command 0x10) once its referencing run has finished.
            await service.SetZeroPoint(10, ReferenceMethod.LimitStopNeg);
            WaitUntil(() => controller.Read(ResolverCommand) == 0x10, "zero point stored");
        }

        [Fact]
        public async Task MovementCommandMovesTheDrive()
        {
            Connect();
            var program = service.GetCourseProgram();
            // The inputs must be read into the model before enabling, hence the wait that follows.
            controller.Write(DigitalInputs, 0x60);   // power stage (DIN4) and controller enable (DIN5) inputs
            WaitUntil(() => program.DigitalInputs.Value == 0x60, "inputs read");
            await service.EnableController();
            await service.StartReferencingNoMovement();
            var position = program.CurrentPosition;
            await service.SendMovementCommand(MovementMode.MoveToPosition, 50, 10, 100, true);
            // CurrentPosition is polled until it is within 0.01 of the target 50.
            WaitUntil(() => Math.Abs(position.Value - 50) < 0.01, "drive at the target");

            // The course starts the record the page chose, wherever the library left the pointer.
            program.ApproachPosition.Value = 3;
            // Moving again shifts the library's record pointer away from record 3 before the
            // waypoint command is sent.
            await service.SendMovementCommand(MovementMode.MoveToPosition, 60, 10, 100, true);
            await service.SendMovementCommand(MovementMode.MoveToWaypoint, program.ApproachPosition.Value);
            // Record 3 sits in the high half and command 0x21 in the low half: 3 << 16 | 0x21 =
            // 0x30021.
            Assert.Equal(3 << 16 | 0x21, controller.Read(Enable, 1));
        }

        [Fact]
        public async Task PositionsAreWrittenReadAndDeleted()
        {
            Connect();
            // Each field checked below gets a value that differs from an empty record, so the
            // reads prove a round trip.
            var data = new PositionData(5) { Position = 12.5, DrivingSpeed = 20, Acceleration = 100, Deceleration = 100, IndexNext1 = 6, IndexNext2 = 7, Mode = PositionMode.Relative, SignalModeStop = SignalMode.Ignore };
            await service.SetPositionData(data);

            var read = await service.GetPositionData(5);
            Assert.Equal(12.5, read.Position, 2);
            Assert.Equal(20, read.DrivingSpeed, 2);
            Assert.Equal(6, read.IndexNext1);
            Assert.Equal(7, read.IndexNext2);
            Assert.Equal(PositionMode.Relative, read.Mode);
            Assert.Equal(SignalMode.Ignore, read.SignalModeStop);
            Assert.Contains(5, (await service.GetModifiedPositions()).Select(x => x.Index));

            await service.DeletePosition(5);
            Assert.DoesNotContain(5, (await service.GetModifiedPositions()).Select(x => x.Index));
            // A deleted record reads back with position 0 and no following record.
            var deleted = await service.GetPositionData(5);
            Assert.Equal(0, deleted.Position);
            Assert.Null(deleted.IndexNext1);
        }

        [Fact]
        public async Task ProjectFileRoundTripAndUnloadableFile()
        {
            Connect();
            // A random name in the temp folder keeps runs apart; the finally block deletes the
            // file whether the test passes or fails.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".imd");
            try
            {
                var ethernet = service.GetEthernet().EthernetConfig;
                ethernet.Value = 3;
                WaitUntil(() => controller.Read(EthernetConfig) == 3, "written");
                await service.SaveToFile(file);

                // Changing the value after saving makes the load visible: only the file can bring
                // 3 back to both the model and the register.
                ethernet.Value = 1;
                WaitUntil(() => controller.Read(EthernetConfig) == 1, "changed");
                bool loaded = false, failed = false;
                service.DataLoaded += () => loaded = true;
                service.FileLoadingError += () => failed = true;
                await service.OpenFromFile(file);
                Assert.True(loaded);
                Assert.Equal(3, ethernet.Value);
                Assert.Equal(3, controller.Read(EthernetConfig));

                // A file with another root element must raise FileLoadingError and not DataLoaded.
                // The flag is reset first, so a true left over from the first load cannot mask the
                // result.
                File.WriteAllText(file, "<somethingElse><Version>9</Version></somethingElse>");
                loaded = false;
                await service.OpenFromFile(file);
                Assert.True(failed);
                Assert.False(loaded);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public async Task FirmwareUpdateReportsProgressAndCancels()
        {
            Connect();
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".s19");
            try
            {
                // Builds an S0 header carrying version text, then 3000 S1 data records of 16 zero
                // bytes at addresses 0, 16, … 47984. All of these addresses fit in the two address
                // bytes.
                var lines = new List<string> { Record("S0", 0, Encoding.ASCII.GetBytes("02.00.000")) };
                for (int i = 0; i < 3000; i++)
                    lines.Add(Record("S1", i * 16, new byte[16]));
                File.WriteAllLines(file, lines);

                var update = service.StartFirmwareUpdate(file);
                WaitUntil(() => service.GetFirmwareUpdateProgress() > 10, "progress");
                service.CancelFirmwareUpdate();
                await update;
                // Progress above 10 and at most 3000 shows the run stopped partway. The
                // controller's version reply is unchanged after cancelling.
                Assert.InRange(service.GetFirmwareUpdateProgress(), 11, lines.Count - 1);
                Assert.Equal("VERSSOFT:01.00.000", controller.Send("VERSSOFT?"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        static string Record(string type, int address, byte[] data)
        {
            // The count byte is the data length plus two address bytes plus the checksum byte; the
            // address is written high byte first.
            var bytes = new List<byte> { (byte)(data.Length + 3), (byte)(address >> 8), (byte)address };
            bytes.AddRange(data);
            // Subtraction binds tighter than &, so this is (0xFF - sum) & 0xFF, the low byte of
            // the sum's ones' complement. For 16 zero bytes at address 0 the sum is 0x13 and the
            // checksum is 0xEC.
            bytes.Add((byte)(0xFF - bytes.Sum(b => b) & 0xFF));
            return type + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        [Fact]
        public async Task VariableObjectByIndexAndSubindex()
        {
            Connect();
            // Index 0x123, subindex 2 goes through the generic object calls in both directions;
            // the -5 checks that signed values survive.
            await service.WriteVariableObject(new CommandLineInput { Index = 0x123, Subindex = 2, Value = 77 });
            Assert.Equal(77, controller.Read(0x123, 2));
            controller.Write(0x123, -5, 2);
            Assert.Equal(-5, (await service.ReadVariableObject(0x123, 2)).Value);
        }

        [Fact]
        public void ConnectWithNoControllerReportsTheFailure()
        {
            // Stopped, not ended: the stand-in keeps the port, so no other process on this machine can answer there.
            controller.Pause();
            bool connected = false;
            service.Connected += () => connected = true;
            service.Connect(ComDeviceType.UDP);
            // With no reply coming, the failure must arrive as a TransmissionError while Connected
            // is never raised.
            WaitUntil(() => { lock (transmissionErrors) return transmissionErrors.Any(); }, "failure reported");
            Assert.False(connected);
            Assert.False(service.IsConnected);
        }

        [Fact]
        public async Task DeviceErrorsReachTheService()
        {
            // An error standing while connecting (connecting clears it, so it is kept set): the
            // heartbeat reads the errors while the position cache is read, and neither waits for good.
            List<string> reported = null;
            // Subscribed before connecting so the first report is caught.
            service.ErrorsReported += errors => reported = errors;
            // Error 32 is the mask's top bit.
            controller.Write(SubErrorsIndex, 32);
            controller.Write(SubErrors, 1);
            // Each sub-error is set by writing its number to the index register and then its
            // value; here errors 32 and 1 each get 1.
            controller.Write(SubErrorsIndex, 1);
            controller.Write(SubErrors, 1);
            var keep = new CancellationTokenSource();
            // 0x80000001 exceeds int.MaxValue, so unchecked wraps it to a negative int. Its bits
            // 31 and 0 stand for errors 32 and 1, and the value is rewritten every 20 ms.
            var keeper = Task.Run(() => { while (!keep.IsCancellationRequested) { controller.Write(Errors1, unchecked((int)0x80000001)); Thread.Sleep(20); } });
            Connect();
            // Reported codes take the form "NN-00", so the test waits until both "01-00" and
            // "32-00" appear.
            WaitUntil(() => reported != null && reported.Contains("01-00") && reported.Contains("32-00"), "errors reported");

            // An object the controller does not have: its error reply.
            var read = service.ReadVariableObject(0x800, 0);
            // The read of an object the controller lacks must finish within 20 seconds; racing it
            // against Task.Delay keeps a hang from blocking the run.
            Assert.True(await Task.WhenAny(read, Task.Delay(20000)) == read, "service call completes");
            // Building a page model on another thread must also finish while the errors keep being
            // written.
            Assert.True(Task.Run(() => service.GetCourseProgram()).Wait(20000), "model made");
            keep.Cancel();
            // The writer is stopped and awaited before the final check, so it no longer writes to
            // the controller.
            keeper.Wait();
            lock (transmissionErrors)
                Assert.Contains(transmissionErrors, x => x.Contains("0x0800"));
        }
    }

    /// <summary>
    /// Telegrams are read over serial or USB only; the USB stand-in channel carries them here.
    /// </summary>
    [Collection("ObjectService")]
    public class ServiceInterfaceTelegramTests : IDisposable
    {
        readonly ControllerStandInProcess controller = StandInSettings.Start();
        readonly IServiceInterface service;

        public ServiceInterfaceTelegramTests()
        {
            // The variable must be set before the service is built, so its USB channel reaches the
            // controller process's USB port; Dispose clears it after stopping.
            Environment.SetEnvironmentVariable("USBIO_STANDIN_PORT", controller.UsbPort.ToString());
            service = new StandardKernel(new ServiceModule()).Get<IServiceInterface>();
        }

        public void Dispose()
        {
            StandInSettings.Stop(service, controller);
            Environment.SetEnvironmentVariable("USBIO_STANDIN_PORT", null);
        }

        [Fact]
        public void TelegramSubscriptionUpdates()
        {
            var connected = new ManualResetEventSlim();
            service.Connected += connected.Set;
            service.Connect(ComDeviceType.USB);
            Assert.True(connected.Wait(20000), "not connected");

            var telegrams = new List<Models.Parameters.Interop.TelegramEventArgs>();
            service.TelegramUpdated += e => { lock (telegrams) telegrams.Add(e); };
            service.SubscribeTelegram();
            var end = DateTime.UtcNow.AddSeconds(10);
            // Polls for up to 10 seconds without failing itself; the NotEmpty assertion below
            // reports a timeout.
            while (DateTime.UtcNow < end && telegrams.Count == 0)
                Thread.Sleep(20);
            // Unsubscribing before the checks means no further telegrams arrive while the list is
            // read.
            service.UnsubscribeTelegram();
            lock (telegrams)
            {
                Assert.NotEmpty(telegrams);
                Assert.Contains("F0", telegrams[0].ReadTelegram.Text);
            }
        }
    }
}
