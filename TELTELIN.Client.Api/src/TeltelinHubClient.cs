/*
 * Connects to a SignalR hub named TeltelinHub so that branches can exchange product stock. The
 * constructor opens the connection, announces this branch, and then registers two handlers. One
 * answers stock requests from the local database; the other turns incoming replies into
 * ExistenciaCompleted events. GetExistenciaByProductoId asks the hub for a product's stock, and
 * the answers come back only through that event, each tagged with a branch.
 */
namespace TELTELIN.Client.Api
{
    using Microsoft.AspNet.SignalR.Client;
    using Microsoft.AspNet.SignalR.Client.Http;
    using System;
    using TELTELIN.CapaDatos.Entities;
    using TELTELIN.CapaDatos.ProviderSql;

    public delegate void SyncEventHandler(object sender, ExistenciaEventArgs e);

    public class TeltelinHubClient
    {
        public IHubProxy HubProxy;
        public HubConnection _connection;
        public event SyncEventHandler ExistenciaCompleted;

        public TeltelinHubClient(string url, int sucursalId, string sucursal, string connString)
        {
            _connection = new HubConnection(url);
            HubProxy = _connection.CreateHubProxy("TeltelinHub");
            // Wait blocks the constructor until Start finishes and the handlers are attached. A
            // failed start is only written to the console, so the object is still returned, but
            // with no handlers.
            _connection.Start().ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Console.WriteLine("There was an error opening the connection:{0}", task.Exception.GetBaseException());
    
                }
                else
                {
                    Console.WriteLine("Connected");
                    // A string[] converts to the params object[] parameter, so the hub receives
                    // sucursalId and sucursal as two arguments; this call is not awaited.
                    HubProxy.Invoke<string>("Connect", new string[] { sucursalId.ToString(), sucursal });

                    ///////////////////////////////////////////////////////////////////////
                    //OBTIENE LA EXISTENCIA DE UN PRODUCTO DADO SU ID EN TODAS LAS SUCURSALES
                    ///////////////////////////////////////////////////////////////////////
                    HubProxy.On<int,string>("GetExistenciaByProductoId", (productoId, requestId) =>
                    {
                       
                        //1. Obtiene la existencia actual del producto
                        Existencia existencia = ExistenciaSql.GetExistenciaByProductoId(productoId, connString, true);
                        // No reply is sent when there is no local row; otherwise the reply carries
                        // this branch's id and echoes requestId back.
                        if (existencia != null)
                            HubProxy.Invoke("SendExistenciaByProductoId",
                                                new string[] {
                                                                productoId.ToString(),
                                                                sucursalId.ToString(),
                                                                existencia.EXISTENCIA.ToString(),
                                                                requestId.ToString() 
                                                            });
                    });

                    ///////////////////////////////////////////////////////////////////////
                    //RECIBE LA EXISTENCIA DE UN PRODUCTO
                    ///////////////////////////////////////////////////////////////////////
                    HubProxy.On<int, int, string, double,string>("SendExistenciaByProductoId", (productoId,id,nombre,existencia,requestId) =>
                    {
                        Existencia item = new Existencia()
                        {
                            IDPRODUCTO = productoId,
                            IDSUCURSAL = id,
                            SUCURSAL = nombre,
                            EXISTENCIA = existencia
                        };

                        // Raised only when there are subscribers; the requestId from the reply is
                        // not copied into the Existencia.
                        if (ExistenciaCompleted != null) ExistenciaCompleted(this, new ExistenciaEventArgs(item));
                    });

                }

            }).Wait();


        }

        public void GetExistenciaByProductoId(int productoId)
        {
            // Blocks until the hub invocation completes; stock values arrive later through
            // ExistenciaCompleted, not as this method's result.
            HubProxy.Invoke<int>("GetExistenciaByProductoId", new object[] { productoId }).Wait();
        }

    }
}
