/*
 * Event data carrying one Existencia, which TeltelinHubClient hands to ExistenciaCompleted
 * subscribers when a stock reply arrives.
 */
namespace TELTELIN.Client.Api
{
    using System;
    using TELTELIN.CapaDatos.Entities;

    public class ExistenciaEventArgs : EventArgs
    {
        public Existencia Existencia { get; private set; }

        public ExistenciaEventArgs(Existencia existencia)
        {
            Existencia = existencia;
        }
    }
}
