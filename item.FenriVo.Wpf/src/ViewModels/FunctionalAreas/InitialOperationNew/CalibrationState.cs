/*
 * States a calibration can report: idle, in progress, finalized or aborted.
 */
namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public enum CalibrationState
    {
        Idle, InProgress, Finalized, Aborted
    }

}
