using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Item.Ralvitia.ObjectService;
using Xunit;

namespace item.FenriVo.Tests
{
    /// <summary>The device library's jobs through ObjectService, against the controller stand-in.</summary>
    [Collection("ObjectService")]
    public class ObjectServiceTests
    {
        const int DigitalOutputFunctions = 0x444, BrakeAutoTime = 0x23C;

        static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // The check runs before each sleep, so a condition that already holds returns at
                // once; a timeout fails the test with "timed out" instead of hanging.
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(50);
            }
        }

        static ObjectService Connect(ControllerStandInProcess controller, ComDeviceType device = ComDeviceType.UDP)
        {
            var service = new ObjectService();
            var connected = new ManualResetEventSlim();
            // The handler is subscribed before Connect, so a Connected raised during the call is
            // not missed.
            service.Connected += s => connected.Set();
            service.Connect(device, "127.0.0.1", controller.UdpPort, controller.SerialPort ?? "AUTO");
            Assert.True(connected.Wait(20000), "not connected");
            return service;
        }

        [Theory]
        [InlineData(ComDeviceType.UDP)]
        [InlineData(ComDeviceType.USB)]
        [InlineData(ComDeviceType.RS232)]
        public void ConnectsReadsAndDisconnects(ComDeviceType device)
        {
            using (var controller = new ControllerStandInProcess(serial: device == ComDeviceType.RS232))
            {
                Environment.SetEnvironmentVariable("USBIO_STANDIN_PORT", device == ComDeviceType.USB ? controller.UsbPort.ToString() : null);
                try
                {
                    var service = Connect(controller, device);
                    bool disconnected = false;
                    service.Disconnected += s => disconnected = true;
                    Assert.Equal(device, service.ComDevice);

                    controller.Write(DigitalOutputFunctions, 0x1234);
                    Assert.Equal(0x1234, service.GetComObjectValue<int>(ComObjectType.DIGITALOUTFUNCTIONS));

                    service.Disconnect();
                    Assert.False(service.IsConnected);
                    // The flag is checked right after Disconnect without waiting, so the test
                    // expects Disconnected to have been raised by the time Disconnect returns.
                    Assert.True(disconnected);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("USBIO_STANDIN_PORT", null);
                }
            }
        }
        [Fact]
        public void WrittenValueReachesTheControllerAndAControllerChangeIsReadBack()
        {
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                Assert.True(service.WriteComObject(ComObjectType.DIGITALOUTFUNCTIONS, 0x55));
                Assert.Equal(0x55, controller.Read(DigitalOutputFunctions));

                controller.Write(DigitalOutputFunctions, 0x66);
                Assert.Equal(0x66, service.GetComObjectValue<int>(ComObjectType.DIGITALOUTFUNCTIONS));

                // A converted value follows a new raw value read from the controller.
                service.WriteComObject(ComObjectType.BREAKAUTOTIME, 0.1);
                // With raw 2500 on the controller, the service reports 0.25, so this object is
                // scaled by 10000; the comparison allows 4 decimal places.
                controller.Write(BrakeAutoTime, 2500);
                Assert.Equal(0.25, service.GetComObjectValue<double>(ComObjectType.BREAKAUTOTIME), 4);
            }
        }

        [Fact]
        public void MoveToPositionDrivesTheControllerToTheTarget()
        {
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                var statuses = new List<MovementStatus>();
                // The lock is used because the event may be raised on another thread while WaitFor
                // reads the list.
                service.MovementStatusChanged += s => { lock (statuses) statuses.Add(s.MovementStatus); };
                controller.Write(0x44C, 0x60);                          // digital inputs: enable and power
                // Waits until the service itself reports the new inputs before the enable command
                // is sent.
                WaitFor(() => service.GetComObjectValue<int>(ComObjectType.DIGITALINPUTS) == 0x60);
                service.SendDeviceCommandToController(RalvitiaCmd.EnableController);
                controller.Write(16, 0x22, 1);                          // the controller is referenced
                // The target is in the service's units, where one revolution is
                // SGlobals.FeedConstant.
                double target = 2.5 * SGlobals.FeedConstant;           // 2.5 revolutions

                service.SendMovementCommandToController(MovementMode.MoveToPosition, target, 10, 100);

                WaitFor(() => { lock (statuses) return statuses.Contains(MovementStatus.NORMALEND); });
                // Object 0x1AB holds the position as revolutions times 65536: 2.5 × 65536 =
                // 163840.
                Assert.Equal((int)(2.5 * 65536), controller.Read(0x1AB));
                // POSACTUAL converts that raw value back to the target within 6 decimal places.
                Assert.Equal(target, service.GetComObjectValue<double>(ComObjectType.POSACTUAL), 6);
            }
        }

        [Fact]
        public void PositionRecordIsWrittenToTheControllerAndReadBack()
        {
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                // Endpos is 1.25 revolutions in service units.
                var record = new PositionInfo { Index = 7, Endpos = 1.25 * SGlobals.FeedConstant, Speed = 20, Accel = 50, Decel = 50 };
                Assert.True(service.WritePositionData(7, record));

                // Index 7 is written to 0x555 before the endpos words of record 7 are read from
                // 0x594 and 0x595.
                controller.Write(0x555, 7);
                Assert.Equal(1, controller.Read(0x594));                // endpos high word: 1 revolution
                // The fraction uses 32 bits: 0.25 × 2^32 = 2^30.
                Assert.Equal(1 << 30, controller.Read(0x595));          // low word: 0.25
                controller.Write(0x594, 3);                             // the controller changes the record
                PositionInfo read = service.ReadPositionData(7);
                // The high word 3 plus the unchanged 0.25 gives 3.25 revolutions, so
                // ReadPositionData reads the controller rather than returning what was written.
                Assert.Equal(3.25 * SGlobals.FeedConstant, read.Endpos, 6);
                Assert.Equal(record.Speed, read.Speed, 3);
            }
        }
        [Fact]
        public void ImdFileV2RoundTripRestoresTheSavedValues()
        {
            string file = Path.GetTempFileName();
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                service.WriteComObject(ComObjectType.DIGITALOUTFUNCTIONS, 0x21);
                Assert.Equal(LogErrorCodes.OK, service.SaveiMSiMDFile(file, 2));
                // The value is changed after saving, so the load has to restore 0x21 to the
                // controller.
                service.WriteComObject(ComObjectType.DIGITALOUTFUNCTIONS, 0x42);

                Assert.Equal(LogErrorCodes.OK, service.LoadiMSiMDFile(file));
                Assert.Equal(0x21, controller.Read(DigitalOutputFunctions));
            }
            File.Delete(file);
        }

        [Fact]
        public void LoadsAVersion1File()
        {
            string file = Path.GetTempFileName();
            // A hand-written version 1 file; loading it writes IOPinsUsed and the motor product
            // number into the controller objects checked below.
            File.WriteAllText(file, "<item_C_Series><FileType>iMSUnits</FileType><Version>1</Version><iMS>" +
                "<ApplicationParameters><prodno_linearunit>130001</prodno_linearunit><prodno_gearbox>140001</prodno_gearbox>" +
                "<prodno_motor>110001</prodno_motor></ApplicationParameters>" +
                "<IOConfiguration><IOPinsUsed>19</IOPinsUsed></IOConfiguration></iMS></item_C_Series>");
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                Assert.Equal(LogErrorCodes.OK, service.LoadiMSiMDFile(file));
                Assert.Equal(19, controller.Read(0x454));               // IOPinsUsed
                Assert.Equal(110001, controller.Read(0x5E0));           // motor product number

                // The library's older reader of these files refuses a position value that is no
                // number instead of loading it as 0.
                File.WriteAllText(file, "<item_C_Series><FileType>iMSUnits</FileType><Version>1</Version><iMS>" +
                    "<Position_007><PositionSpeed>fast</PositionSpeed></Position_007></iMS></item_C_Series>");
                // XmlCom is called directly here, not through the service.
                Assert.Equal(LogErrorCodes.IMD_IMS_Read_BadFormat, new XmlCom().ReadFile(file));
            }
            File.Delete(file);
        }

        [Fact]
        public async System.Threading.Tasks.Task FirmwareDownloadSendsEveryRecordAndReportsProgress()
        {
            string file = Path.GetTempFileName();
            // S0 with the text "FW 2.00.1", then data records; each record's bytes sum to 0xFF.
            var lines = new List<string> { SRecord("S0", "0000" + "465720322E30302E31") };
            // 2000 S2 records with 24-bit addresses that step by 16, from 000000 to 007CF0, each
            // carrying 16 data bytes.
            for (int i = 0; i < 2000; i++)
                lines.Add(SRecord("S2", (i * 16).ToString("X6") + "00112233445566778899AABBCCDDEEFF"));
            File.WriteAllLines(file, lines);
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                int maxProgress = 0;
                // The download runs on a pool thread so that this loop can poll
                // FirmwareDownloadControl(0) meanwhile.
                var download = System.Threading.Tasks.Task.Run(() => service.FirmwareDownload(file));
                while (!download.IsCompleted)
                {
                    maxProgress = Math.Max(maxProgress, service.FirmwareDownloadControl(0));
                    Thread.Sleep(1);
                }
                Assert.Equal(0, await download);
                // The polled value is treated as a record count, so its highest reading must lie
                // above 1 and at most at lines.Count, which is 2001.
                Assert.True(maxProgress > 1 && maxProgress <= lines.Count, "progress " + maxProgress);
                Assert.Equal("VERSSOFT:FW 2.00.1", controller.Send("VERSSOFT?"));
                Assert.Equal("APPLICATION", controller.Send("BOOT?"));
            }
            File.Delete(file);
        }

        static string SRecord(string type, string addressAndData)
        {
            // The count includes the checksum byte. For example, "0000AB" gives count 4 and sum 4
            // + 0xAB = 0xAF, so the checksum is 0xFF − 0xAF = 0x50 and the record is the type,
            // then "04", "0000AB" and "50".
            int count = addressAndData.Length / 2 + 1, sum = count;
            for (int i = 0; i < addressAndData.Length; i += 2)
                sum += Convert.ToInt32(addressAndData.Substring(i, 2), 16);
            return type + count.ToString("X2") + addressAndData + (0xFF - (sum & 0xFF)).ToString("X2");
        }

        [Fact]
        public void ProductCatalogueListsEachKindAndAppliesAComponentSetup()
        {
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                // The motor list must hold exactly 110001 and 110002, in that order.
                Assert.Equal(new[] { 110001, 110002 }, service.GetMotorList().ConvertAll(m => m.ProductNumber));
                Assert.Equal(2, service.GetLinearUnitList().Count);
                Assert.Equal(5.0, service.GetGearboxList().Find(g => g.ProductNumber == 140002).GearReduction);
                Assert.True(service.GetLimitSwitchList()[0].IsOpener);
                Assert.Equal(3, service.GetTempSensorList()[1].TempCurve.Count);

                service.SetBasicComponentSetup(140002, 130001, 110002, 120002, 150001, false, true);
                // The setup's motor 110002 lands in 0x5E0, the same object that the version 1
                // file's prodno_motor set in LoadsAVersion1File.
                Assert.Equal(110002, controller.Read(0x5E0));
                Assert.Equal("Servo motor 60 brake", service.GetCurrentMotorData().Name);
            }
        }

        [Fact]
        public void DeviceErrorReplyIsReportedAndTheConnectionStays()
        {
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                var messages = new List<string>();
                service.LogMessage += (s, e) => { lock (messages) messages.Add(e.Message); };

                Assert.Equal(0, service.GetComObjectValue(0xABC, 0));
                Assert.False(service.WriteComObject(0xABC, 0, 4, 1));

                lock (messages)
                {
                    // Each failure is logged with the number as four hex digits and the sub-index,
                    // and the write message also carries "= 1".
                    Assert.Contains("ComObject: 0x0ABC:0 - Unable to read - Error: ComObjectDoesNotExist", messages);
                    Assert.Contains("ComObject: 0x0ABC:0 = 1 - Unable to write - Error: ComObjectDoesNotExist", messages);
                }
                // A device error reply must not drop the link.
                Assert.True(service.IsConnected);
            }
        }

        [Fact]
        public void ReconnectsWhenTheControllerAnswersAgain()
        {
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                var messages = new List<string>();
                service.LogMessage += (s, e) => { lock (messages) messages.Add(e.Message); };

                controller.Pause();                                     // no answer any more
                WaitFor(() => { lock (messages) return messages.Contains("Connection attempt #2 failed"); });
                controller.Resume();

                WaitFor(() => service.IsConnected);
            }
        }

        [Fact]
        public void UnsupportedFilesAreRefused()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Settings><Value>1</Value></Settings>");
            using (var controller = new ControllerStandInProcess())
            using (var service = Connect(controller))
            {
                var messages = new List<string>();
                service.LogMessage += (s, e) => { lock (messages) messages.Add(e.Message); };

                // An XML file with a root and version the loader does not recognise is refused
                // with BadFormat and logged as "Version not detected".
                Assert.Equal(LogErrorCodes.IMD_IMS_Read_BadFormat, service.LoadiMSiMDFile(file));
                lock (messages)
                    Assert.Contains(messages, m => m.StartsWith("LoadConfigurationFile failed - Version not detected"));
                // Saving as version 3 is refused, while version 2 succeeds in
                // ImdFileV2RoundTripRestoresTheSavedValues.
                Assert.Equal(LogErrorCodes.IMD_IMS_Write_UnsupportedVersion, service.SaveiMSiMDFile(file, 3));
            }
            File.Delete(file);
        }
    }
}
