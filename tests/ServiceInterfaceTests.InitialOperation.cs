using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using item.FenriVo.Interop;
using item.FenriVo.Services;
using Ninject;
using Ninject.Modules;
using Xunit;

namespace item.FenriVo.Tests
{
    public partial class ServiceInterfaceTests
    {
        /// <summary>
        /// Numbers of the controller objects these tests write and read directly: the motor and
        /// linear-unit product numbers and the IdentMokStatus object.
        /// </summary>
        const int ProdNoMotor = 0x5E0, ProdNoLinearUnit = 0x5E1, IdentMokStatus = 0x7E2;

        [Fact]
        public async Task ComponentSelectionShowsAndReloadsTheControllersComponents()
        {
            // Written before Connect, so the service's first reads after connecting already find
            // 110001.
            controller.Write(ProdNoMotor, 110001);
            Connect();
            var selection = service.GetComponentSelection();
            WaitUntil(() => selection.SelectedMotor.Value == 110001, "motor read");

            controller.Write(ProdNoLinearUnit, 130002);
            // The linear unit was changed on the controller without the service knowing;
            // RefreshObjects reads the listed objects again, so the new number shows once the
            // await ends.
            await service.RefreshObjects(selection.SelectedLinearUnit, selection.SelectedMotor, selection.SelectedGearBox, selection.SelectedLimitSwitch);
            Assert.Equal(130002, selection.SelectedLinearUnit.Value);

            // A typed selection (the page zeroes it first) reaches the controller only by Apply.
            selection.SelectedLimitSwitch.Value = 0;
            selection.SelectedMotor.Value = 110002;
            // The typed 110002 has not been written: the controller still holds 110001 until
            // ApplySelectedComponents sends the selection.
            await service.ReadVariableObject(ProdNoMotor, 0);
            Assert.Equal(110001, controller.Read(ProdNoMotor));
            await service.ApplySelectedComponents(null);
            Assert.Equal(110002, controller.Read(ProdNoMotor));
        }

        [Fact]
        public async Task TransmissionPositionsFollowTheAppliedLinearUnit()
        {
            Connect();
            var possible = service.GetMotorConfiguration().PossibleTransmissionPositions;
            await service.ApplyLinearUnit(130001, 140001);
            // The possible positions of linear unit 130001 arrive asynchronously; the test waits
            // until their bitmask reads 6, that is bits 1 and 2.
            WaitUntil(() => possible.Values.GetBitmask() == 6, "positions of the belt axis");
        }

        [Fact]
        public void DrivePrerequisitesRequireTheInputsEveryMovementNeeds()
        {
            Connect();
            var controllerData = service.GetDrivePrerequisites().ProductData.Controller;
            Assert.True(controllerData.RequiresDin4);
            Assert.True(controllerData.RequiresDin5);
        }

        [Fact]
        public async Task CalibrationStartsAgainAfterAFailedRunAndEndsNormallyOnIdentSuccess()
        {
            Connect();
            // The inputs must have reached the model before EnableController, so the test waits
            // for the read of 0x60 first.
            controller.Write(DigitalInputs, 0x60);
            WaitUntil(() => service.GetCourseProgram().DigitalInputs.Value == 0x60, "inputs read");
            await service.EnableController();
            var calibration = service.GetRegulatorCalibrationNew();

            // With the status at 1 (running), setting Movement makes the service write 16 to
            // IdentControl, which the test watches on the controller.
            controller.Write(IdentMokStatus, 1);   // running
            calibration.Movement.Value = 1;
            WaitUntil(() => controller.Read(IdentControl) == 16, "calibration started");
            // This status value must drive the model's MovementStatus to ERROR, the failed run the
            // test name speaks of.
            controller.Write(IdentMokStatus, 0x2500);
            WaitUntil(() => calibration.MovementStatus.Value == (int)Item.Ralvitia.ObjectService.MovementStatus.ERROR, "failed run");

            // Clearing IdentControl and resetting the status lets the next wait tell the second
            // start apart: it sees 16 only once the service writes it again.
            controller.Write(IdentControl, 0);
            controller.Write(IdentMokStatus, 1);
            calibration.Movement.Value = 1;
            WaitUntil(() => controller.Read(IdentControl) == 16, "calibration started again");
            controller.Write(IdentMokStatus, 2);   // IdentSuccess
            WaitUntil(() => calibration.MovementStatus.Value == (int)Item.Ralvitia.ObjectService.MovementStatus.NORMALEND, "normal end");
        }

        [Fact]
        public async Task ProjectFileThatIsNoXmlRaisesFileLoadingError()
        {
            // GetTempFileName creates the file, and the finally block deletes it even when the
            // assert fails.
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "no XML");
                bool failed = false;
                // The handler is attached before OpenFromFile, so an error raised while the file
                // loads sets the flag before the assert.
                service.FileLoadingError += () => failed = true;
                await service.OpenFromFile(file);
                Assert.True(failed);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }

    /// <summary>
    /// The main program hands the service its UI thread's dispatcher: controller values and the events the pages
    /// handle reach the models only through it. Here the test thread runs what the dispatcher queues.
    /// </summary>
    [Collection("ObjectService")]
    public class ServiceInterfaceDispatcherTests : IDisposable
    {
        /// <summary>
        /// BeginInvoke only queues each action for the test thread, and Invoke throws, so a
        /// synchronous dispatch by the service makes the test fail.
        /// </summary>
        class QueueDispatcher : IGuiDispatcher
        {
            internal readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
            public void BeginInvoke(Action action) { Queue.Add(action); }
            public void Invoke(Action action) { throw new NotSupportedException(); }
        }

        class DispatcherModule : NinjectModule
        {
            /// <summary>
            /// Singleton scope makes kernel.Get&lt;IGuiDispatcher&gt; in the test return the same
            /// queue the service was given.
            /// </summary>
            public override void Load() { Bind<IGuiDispatcher>().To<QueueDispatcher>().InSingletonScope(); }
        }

        readonly ControllerStandInProcess controller = StandInSettings.Start();
        /// <summary>
        /// The stub kernel keeps one binding per service type, and this module loads last, so its
        /// IGuiDispatcher binding wins over any from ServiceModule.
        /// </summary>
        readonly IKernel kernel = new StandardKernel(new ServiceModule(), new DispatcherModule());
        readonly IServiceInterface service;

        public ServiceInterfaceDispatcherTests()
        {
            service = kernel.Get<IServiceInterface>();
        }

        public void Dispose()
        {
            StandInSettings.Stop(service, controller);
        }

        [Fact]
        public void ControllerValuesAndEventsReachTheModelsOnTheDispatchersThread()
        {
            var queue = ((QueueDispatcher)kernel.Get<IGuiDispatcher>()).Queue;
            var threads = new List<int>();
            var inputs = service.GetCourseProgram().DigitalInputs;
            inputs.PropertyChanged += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);
            bool connected = false;
            service.Connected += () => { threads.Add(Thread.CurrentThread.ManagedThreadId); connected = true; };

            // Connect does not wait for the connection; RunQueued keeps running queued actions
            // until the Connected handler has set the flag.
            service.Connect(ComDeviceType.UDP);
            RunQueued(queue, () => connected);
            controller.Write(0x44C, 0x60);   // DIGITALINPUTS
            RunQueued(queue, () => inputs.Value == 0x60);
            Assert.NotEmpty(threads);
            // Each recorded handler call, from the event and from the property change, ran on the
            // test thread that drained the queue.
            Assert.All(threads, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));
        }

        /// <summary>
        /// Runs queued actions on the calling thread until the condition holds, all within one
        /// 20-second deadline.
        /// </summary>
        static void RunQueued(BlockingCollection<Action> queue, Func<bool> until)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            Action action;
            while (!until())
            {
                // Each take waits only for what remains of the deadline, and Math.Max keeps that
                // span from going negative; when nothing arrives in time, the assert fails with
                // "nothing queued".
                Assert.True(queue.TryTake(out action, TimeSpan.FromMilliseconds(Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds))), "nothing queued");
                action();
            }
        }
    }
}
