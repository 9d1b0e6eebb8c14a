/*
 * Contract for announcing state or unit changes of a KO object.
 */
namespace SYREMEXEventManager
{
    public interface IEventManager
    {
        void RaiseStateChanged(KO ObjectNr);

        void RaiseUnitChanged(KO ObjectNr);
    }
}
