/*
 * Checks that parameter page models exchange values with the controller process through register
 * numbers, converting units on the way. Each test connects, changes either a model value or a
 * register, then polls or refreshes and compares the two. Tests that preset registers do so before
 * Connect, so the first read after connecting already sees those values.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xunit;

namespace item.FenriVo.Tests
{
    /// <summary>
    /// Parameter pages: their controller values read and written in one unit, and the objects they stand for.
    /// </summary>
    public partial class ServiceInterfaceTests
    {
        const int IOHControlBits = 0x3B0, BrakeAutoTime = 0x23C, AnalogOutRange = 0x428, AnalogOutResolution = 0x429, ScaleAOUT0 = 0x42C,
            FsmSerialHigh = 0x764, CanFeedConstant = 0x6092;

        [Fact]
        public void MotorDataTemperatureContactReachesIOHControlBits()
        {
            Connect();
            service.GetMotorDataParameter().TemperatureData.Values[7] = true;
            // Bit 7 of the temperature flags lands as mask 0x80 in the same register.
            WaitUntil(() => (controller.Read(IOHControlBits) & 0x80) != 0, "temperature contact written");
        }

        [Fact]
        public async Task BrakeTimeIsWrittenAndReadInSeconds()
        {
            Connect();
            var brake = service.GetMotorBrake().AutomaticBrake;
            brake.Value = 0.1;
            // Writing 0.1 s as 1000 means 10000 controller units per second, so reading 2500 back
            // gives 0.25 s.
            WaitUntil(() => controller.Read(BrakeAutoTime) == 1000, "written in the controller's unit");
            controller.Write(BrakeAutoTime, 2500);
            await service.RefreshObjects(brake);
            Assert.Equal(0.25, brake.Value, 4);
        }

        [Fact]
        public async Task AnalogOutputScaleIsWrittenAndReadInOneUnit()
        {
            // With range 10 and resolution 1 set before connecting, the model value 2000 is stored
            // as 21474836 and reads back as 2000 to three decimals.
            controller.Write(AnalogOutRange, 10);
            controller.Write(AnalogOutResolution, 1);
            Connect();
            var scale = service.GetAnalogOutput().AnaloguemonitorScaleAOUT0;
            scale.Value = 2000;
            WaitUntil(() => controller.Read(ScaleAOUT0) == 21474836, "written as the controller's inverse scale");
            await service.RefreshObjects(scale);
            Assert.Equal(2000, scale.Value, 3);
        }

        [Fact]
        public async Task CanFeedConstantReachesTheDriveScaling()
        {
            Connect();
            // 12.5 is split into numerator 25 in subindex 1 and divisor 2 in subindex 2, since 25
            // / 2 = 12.5.
            await service.SetCANFeedConstant(12.5);
            Assert.Equal(25, CanObject(CanFeedConstant, 1));
            Assert.Equal(2, CanObject(CanFeedConstant, 2));
        }

        int CanObject(int index, int sub)
        {
            // For index 0x6092 and subindex 1 this sends "?609201". Only the text after the first
            // colon of the reply is parsed, as hexadecimal.
            string reply = controller.Send(string.Format("?{0:X4}{1:X2}", index, sub));   // "=IIIISS:value"
            return int.Parse(reply.Substring(reply.IndexOf(':') + 1), NumberStyles.HexNumber);
        }

        [Fact]
        public void SafetyModuleSerialNumberIsReadFromTheController()
        {
            // Each register holds four characters, most significant byte first. The third holds
            // only two, so three registers give the ten expected characters.
            controller.Write(FsmSerialHigh, 0x41424344);
            controller.Write(FsmSerialHigh + 1, 0x45464748);
            controller.Write(FsmSerialHigh + 2, 0x494A);
            Connect();
            Assert.Equal("ABCDEFGHIJ", service.GetSafetyModule().FSMSerialNumber.Value);
        }
    }
}
