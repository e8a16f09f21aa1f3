/*
 * Lazily creates one shared Transfer that owns a ChipcardModule behind ITransferModule. The first
 * read of Instance runs the constructor, which logs listed reader names, initialises the module,
 * and on any code other than ErrNone logs and broadcasts a startup error. Callers then reach the
 * module through TransferModule.
 */
using System.Collections.Generic;
using static LorraZo.Controller.Logger;
using LorraZo.TransferInterface;
using LorraZo.ChipCard.Business;
using static LorraZo.Model.Enums;
using System.Threading;

namespace LorraZo.TransferController
{
    using static LorraZo.Controller.Msg;
    public sealed class Transfer
    {
        private static Transfer m_instance = null;
        private static readonly object syncLock = new object();

        public static Transfer Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (syncLock)
                    {
                        // The outer check skips the lock once an instance exists, and this inner
                        // check stops two threads that both saw null from constructing twice.
                        if (m_instance == null)
                        {
                            m_instance = new Transfer();
                        }
                    }
                }
                return m_instance;
            }
        }

        private ITransferModule _transferModule;

        private Transfer()
        {
            _transferModule = new ChipcardModule();

            // get the list of transfer modules and write them to the log file
            ErrorCodeTransferModule errCodeTransferMod;
            List<string> listModules = _transferModule.ListTransferModules(out errCodeTransferMod);
            // A null or empty list skips the header, so nothing is logged when no readers are
            // listed.
            if (listModules != null && listModules.Count > 0)
            {
                CCLogFile.LogDate("Chipcard readers detected at startup: ");
                foreach (string name in listModules)
                    CCLogFile.LogDate("  " + name);
            }

            // initialise the transfer module
            ErrorCodeTransferModule errCode = _transferModule.InitialiseTransferModule();

            // notify the other components if initialisation failed
            if (errCode != ErrorCodeTransferModule.SUCCESS)
            {
                CCLogFile.LogRaw("Instance.Transfer() ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());
                CCLogFile.LogRaw("  Failed to initialise CC reader.");

                // Construction still completes, so Instance returns a Transfer whose module failed
                // to initialise.
                Messenger.NotifyColleagues("MSG_TRANSFER_MODULE_STARTUP_ERROR", errCode);
            }
        }

        public ITransferModule TransferModule
        {
            get { return _transferModule; }
        }
    }
}
