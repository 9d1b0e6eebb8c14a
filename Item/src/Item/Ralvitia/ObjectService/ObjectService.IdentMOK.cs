/*
 * Reads the shared IDENTMOKSTATUS value under DataLocker and splits it into two views: the status
 * in the low byte and the error in the next byte.
 */
using System;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService, IDisposable
    {
        #region Properties
        public IdentMOKStatus IdentMOKStatus
        {
            get
            {
                lock (DataLocker)
                {
                    int status = this.ComObjects[ComObjectType.IDENTMOKSTATUS].Value;
                    // Keeps only bits 0–7, so a stored 0x0203 yields status 0x03.
                    return (IdentMOKStatus)(status & 0xFF);
                }
            }
            private set { }
        }

        public IdentMOKError IdentMOKError
        {
            get
            {
                lock (DataLocker)
                {
                    int status = this.ComObjects[ComObjectType.IDENTMOKSTATUS].Value;
                    // Keeps bits 8–15 without shifting them down, so a stored 0x0203 yields
                    // 0x0200.
                    return (IdentMOKError)(status & 0xFF00);
                }
            }
            private set { }
        }
        #endregion
    }
}
