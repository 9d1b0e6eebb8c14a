/*
 * Covers position records, which the controller shows one at a time through a pointer register.
 * The end and speed registers belong to whichever record the pointer selects, so tests set the
 * pointer before reading or writing them.
 */
using System.Linq;
using System.Threading.Tasks;
using item.FenriVo.Models.Positioning;
using item.FenriVo.Services;
using Xunit;

namespace item.FenriVo.Tests
{
    /// <summary>
    /// Course program and test drive: the position records on the controller.
    /// </summary>
    public partial class ServiceInterfaceTests
    {
        const int PositionPointer = 0x555, PositionEndHigh = 0x594, PositionSpeed = 0x596;

        [Fact]
        public async Task PositionsStoredOnTheControllerAreListedAfterConnecting()
        {
            // Selecting record 7 and giving it an end value before connecting makes it a record
            // the filled cache must list as modified.
            controller.Write(PositionPointer, 7);
            controller.Write(PositionEndHigh, 1);
            Connect();
            var cache = service.GetCourseProgram().PositionCachePercentage;
            WaitUntil(() => cache.Value == 100, "position cache filled");
            Assert.Contains(7, (await service.GetModifiedPositions()).Select(x => x.Index));

            await service.DeleteAllPositions();
            // The pointer is set back to 7 because the delete may have moved it; a zero end value
            // then shows that this record was cleared.
            controller.Write(PositionPointer, 7);
            Assert.Equal(0, controller.Read(PositionEndHigh));
        }

        [Fact]
        public void ReferenceSwitchTypeIsBit3OfTheSwitchTypes()
        {
            controller.Write(IOHControlBits, 4);   // the limit switch is an opener (bit 2)
            Connect();
            var switchType = service.GetReferenceDrive().ReferenceSwitchType;
            switchType.Values[3] = true;   // Opener
            // Bit 2 from the preset stays and bit 3 is added, so 4 becomes 12.
            WaitUntil(() => controller.Read(IOHControlBits) == 12, "written to the switch types");
            // Waits for the model to have no pending change while bit 3 is still set, so the value
            // has come back from the controller and not only from the local edit.
            WaitUntil(() => !switchType.HasChanged && switchType.Values[3], "read back");
        }

        [Fact]
        public async Task ReversingValuesAreWrittenToTheRecordTheLibraryRuns()
        {
            Connect();
            service.GetTestDrive().PositionSpeed.Values[(int)ProfileSegments.Reversion] = 20;
            controller.Write(DigitalInputs, 0x60);   // power stage (DIN4) and controller enable (DIN5) inputs
            WaitUntil(() => service.GetCourseProgram().DigitalInputs.Value == 0x60, "inputs read");
            await service.EnableController();
            await service.StartReferencingNoMovement();
            await service.SendMovementCommand(MovementMode.StartReversingProcess);
            // 0x23 in subindex 1 of the enable object follows the reversing command, next to 0x21
            // for a waypoint and 0x22 for referencing in the other tests.
            Assert.Equal(0x23, controller.Read(Enable, 1));
            Assert.NotEqual(0, controller.Read(PositionSpeed));   // in the record under the pointer the library set
        }
    }
}
