/*
 * Event data that carries an object number as a plain int.
 */
using System;
namespace SYREMEXEventManager
{
    public class ObjectEventArgs : EventArgs
    {
        public int ObjectNr { get; private set; }

        public ObjectEventArgs(int ObjectNr)
        {
            this.ObjectNr = ObjectNr;
        }
    }
}
