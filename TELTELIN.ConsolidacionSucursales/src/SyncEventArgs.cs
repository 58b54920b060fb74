using System;

namespace TELTELIN.ConsolidacionSucursales
{
    //Class that inherits from System.EventArgs that expone a ScopeName property correpond with the provider doing the sync process
    public class SyncEventArgs : EventArgs
    {
        //ScopeName describe el tipo de tabla que se está sincronizando
        public string ScopeName { get;  private set; }

        /// <summary>
        /// Status text shown with the scope; an empty string when the constructor is called without
        /// one, never null from that default.
        /// </summary>
        public string Message { get; private set; }

        public SyncEventArgs(string scopeName, string message="")
        {
            ScopeName = scopeName;
            Message = message;
        }
    }
}
