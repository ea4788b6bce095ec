/*
 * Exposes a WCF application-server proxy to COM clients. Each public method forwards its arguments
 * to the channel in com. On the way it converts COM variants such as DBNull and single values into
 * the object[] shapes the contract expects, and it turns service failures into COMExceptions.
 * Set_Appserver must run first to build the channel, and ProgramLogin should follow, because the
 * payload it stores is what InicializaServer replays. When some calls hit a
 * CommunicationException, InicializaServer rebuilds the channel from the saved address and
 * service, logs in again, and the call is sent once more.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace AppServerInterop
{
    /// <summary>
    /// AutoDual generates a class interface that covers every public method. COM clients can
    /// therefore reach the Midas.IAppServer members and Set_Appserver alike, early or late bound,
    /// through the fixed GUID and ProgId.
    /// </summary>
    [Guid("E66356D2-673F-45AB-BA84-B2FFE6D554D5"), ProgId("KNMRRuCCBD.KNMRRuCC"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    public class AppServerBridge: IAppServerBridge, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// WCF proxy for the current session, null until Set_Appserver runs. A forwarding call made
        /// before then fails with a NullReferenceException inside its try, and the general catch
        /// reports it as a COMException.
        /// </summary>
        private ServiceReference.IAppServerWcf com; 
  
        #region "Atributos"
        /// <summary>
        /// Login payload from the last ProgramLogin call, kept so InicializaServer can replay it on
        /// a new channel; null until ProgramLogin runs.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receive the outputs of a replayed login. Only g_Txterror is read, as the message of the
        /// exception thrown when the replay returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror; 
 
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver call, reused unchanged whenever
        /// InicializaServer reconnects.
        /// </summary>
        string g_direccion;
        string g_servicio;
        /// <summary>
        /// User-facing Spanish text asking the user to log in again after inactivity. It is
        /// appended to the exception type name for timeouts and, in some methods, for communication
        /// failures.
        /// </summary>
        string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    
        #endregion

        #region "AppServer Interface METODOS"
 

        //APLICACION DE ACTUALIZACION DE DATOS
        /// <summary>
        /// /// Dado un delta en forma de variant, le aplica los cambios al origen de datos
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="Delta"></param>
        /// <param name="MaxErrors"></param>
        /// <param name="ErrorCount"></param>
        /// <param name="OwnerData"></param>
        /// <returns></returns>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object retObj;

            // FaultException derives from CommunicationException, so its catch must come before
            // the reconnect catch. Otherwise a fault raised by the server would trigger a
            // reconnect and a second attempt instead of being reported to the caller.
            try {
            retObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            // A null result is returned as DBNull.Value, which COM interop marshals as a Null
            // variant rather than an empty one.
            if (retObj == null)
            {
                return System.DBNull.Value;
            }

            return retObj;
            } 
            catch (FaultException e)
              {
                  throw new System.Runtime.InteropServices.COMException(e.Message);
              }
            catch (System.ServiceModel.CommunicationException)
              {
                // The channel is rebuilt and the login replayed, then the update is sent once
                // more. This second call is outside the try, so an exception from it reaches the
                // caller unwrapped rather than as a COMException.
                InicializaServer();
                retObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retObj == null)
                {
                    return System.DBNull.Value;
                }

                return retObj;

              }
            catch (System.TimeoutException e)
              {
                  // Timeouts are not retried here. The caller gets the exception type name
                  // followed directly by the inactivity message, with no separator.
                  throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
              }
            catch (Exception e)
            {
                // Any other failure, including a call on a null com, is reported with its type
                // name prefixed directly to its message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }


        //APLICACION RECORDS
        /// <summary>
        /// /// Dado un origen de datos y sentencia Select, retorna un delta
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="Count"></param>
        /// <param name="RecsOut"></param>
        /// <param name="Options"></param>
        /// <param name="CommandText"></param>
        /// <param name="Params"></param>
        /// <param name="OwnerData"></param>
        /// <returns></returns>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, 
                                        ref object Params, ref object OwnerData)
        {
            object retObj;
            // A null CommandText is sent as an empty string.
            if (CommandText == null) {
                CommandText = "";
            }

            // A DBNull Params becomes an empty string, so the wrapping below sends a one-element
            // array holding an empty string rather than a DBNull element.
            if (Params is System.DBNull) {
                Params = "";
            }

            object[] p;
            // The contract takes object[]. An array passes through as is, and any other value is
            // wrapped in a one-element array: for example, Params = 5 gives p = {5}.
            if (Params is object[] && !(Params is System.DBNull)) {
                p = (object[])Params;
            } else {
                p = new object[1];
                p[0] = Params;
            }

            try {
            retObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
            // Params is reset to an empty string after the call. Whatever the server wrote back
            // into p is not copied to the caller.
            Params = "";
            return retObj;
            } 
             catch (FaultException e)
              {
                  throw new System.Runtime.InteropServices.COMException(e.Message);
              }
             catch (System.ServiceModel.CommunicationException)
              {
                InicializaServer();
                  retObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                  Params = "";
                  return retObj;
              }
             catch (System.TimeoutException)
              {
                  // Unlike the other forwarding methods, this one handles a timeout like a
                  // communication failure: it reconnects, replays the login and fetches once more,
                  // again outside the try.
                  InicializaServer();
                  retObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                  Params = "";
                  return retObj;
              }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        //APLICACION DE FUNCTIONS PERSONALIZADAS
        /// <summary>
        /// /// Metodo que comunica con el appServer para ejecutar un procedimiento y trae datos al cliente
        /// 
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            // This conversion runs before the try. A Data value that is neither DBNull nor an
            // object[] therefore raises an InvalidCastException that is not wrapped, and a null
            // Data is passed on as a null array.
            object[] p;
            if (!(Data is System.DBNull))
            {
                p = (object[])Data;
            }
            else
            {
                // DBNull becomes a one-element array holding an empty string.
                p = new object[1];
                p[0] = "";
            }

            
            try
            {  
               // The server's result is returned unchanged; unlike AS_ApplyUpdates, a null result
               // is not mapped to DBNull.
               return com.AS_DataRequest(ProviderName, p);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
              {
                  // Reconnect and resend the same array once. The resend is outside the try, so
                  // its failures are not converted.
                  InicializaServer();
                  return com.AS_DataRequest(ProviderName, p);
              }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {

                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }


        //APLICACION DE NOMBRES DE DATASET
        /// <summary>
        /// /// Metodo que consulta en el servidor los nombres de proveedores
        /// </summary>
        /// <returns></returns>
        public object AS_GetProviderNames()
        {
            try
            {
                // Takes no input, so the only handling here is the usual fault, reconnect and
                // timeout mapping.
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
              {
                 // Same reconnect-and-retry-once path as the other AS_ methods, with the retry
                 // outside the try.
                 InicializaServer();
                  return com.AS_GetProviderNames();
              }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }


        // APLICACION PARAMETROS QUERY
        /// <summary>
        /// Publica un metodo que consulta los parametros existentes en una consulta SQL
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="OwnerData"></param>
        /// <returns></returns>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
              {
                  InicializaServer();
                  return com.AS_GetParams(ProviderName, ref OwnerData);
              }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }


        //APLICACION NO UTILIZADA
        /// <summary>
        /// /// Metodo de solicitud en la VirtualTable, se mantiene por compatibilidad
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="Row"></param>
        /// <param name="RequestType"></param>
        /// <param name="OwnerData"></param>
        /// <returns></returns>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded untouched, with no DBNull or array conversion.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
              {
                 InicializaServer();
                  return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
              }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }


        //APLICACION EXECUTE
        /// <summary>
        /// /// Ejecuta la propiedad CommandText con sus Params en el contexto del DataBase
        /// </summary>
        /// <param name="ProviderName"></param>
        /// <param name="CommandText"></param>
        /// <param name="Params"></param>
        /// <param name="OwnerData"></param>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            // No reconnect here: a communication failure becomes a COMException carrying only its
            // message, and the command is not resent.
            try {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            } 
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e) {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region "Metodos CLIENTE APP"
        /// <summary>
        /// Inicializa la conexion con un usuario y empresa utilizada para cargar la aplicacion y recibir los privilegios de la misma
        /// </summary>
        /// <param name="p_data_in"></param>
        /// <param name="p_data_out"></param>
        /// <param name="p_txtError"></param>
        /// <returns></returns>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // The payload is stored before the cast below, so it is kept for InicializaServer
                // even if that cast then fails.
                g_data_in = p_data_in;//inicializamos COMPONENTE LOGIN



                //inicializamos array
                object[] p = (object[])p_data_in;


                //recibimos codigos respectivos
                object[] p2;
                // The server's return code is passed through unchanged, and InicializaServer
                // treats 1 as a failed login.
                int pReturn = com.ProgramLogin(p, out p2, out p_txtError);

                p_data_out = p2;
                return pReturn;


            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication failures and timeouts are not thrown: the caller gets 0, the
                // exception message in p_txtError and a boxed 0 in p_data_out. InicializaServer
                // sees the same result when its replayed login cannot reach the server.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }


        /// <summary>
        /// Metodo por defecto generico que se comunica con el appserver.
        /// </summary>
        /// <param name="pDataIN"></param>
        /// <param name="pDataOUT"></param>
        /// <returns></returns>
        public int Generic(object pDataIN, out object pDataOUT)
        {


            object[] p;
            // DBNull is sent as a one-element array holding an empty string. Any other value is
            // cast outside the try, so a non-array throws an unwrapped InvalidCastException.
            if (pDataIN is System.DBNull)
            {
                p = new object[1];
                p[0] = "";
            }
            else
            {
                p = (object[])pDataIN;
            }


            try
            {
                object[] p2;
                int pReturn = com.Generic(p, out p2);


                // The typed out array is handed back as a plain object so it crosses COM as a
                // variant.
                pDataOUT = p2;
                return pReturn;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication failures and timeouts both produce the inactivity message, and no
                // reconnect is attempted.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e)
            {

                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Metodo que consulta la fecha y hora del servidor
        /// </summary>
        /// <returns></returns>
        public System.DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // These messages put two spaces between the type name and the text, unlike the AS_
                // methods.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Metodo que actualiza datos de salida de un programa en kPrograma
        /// </summary>
        /// <param name="pStCodProg"></param>
        public void ActualizarSalidas(string pStCodProg)
        {
            try {
                // The program code is forwarded as given; nothing is returned, so success shows
                // only as the absence of an exception.
                com.ActualizarSalidas(pStCodProg);
            } 
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Metodo que busca la direccion de un programa a invocar
        /// </summary>
        /// <param name="pArrPrograma"></param>
        /// <param name="pStParams"></param>
        /// <param name="pStTipUsua"></param>
        /// <param name="pStCodUsua"></param>
        /// <param name="pDataOUT"></param>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            { 
                // Here the cast is inside the try, so a non-array argument ends up as a
                // COMException from the general catch.
                object[] p = (object[])pArrPrograma;

                object[] pDataOUT2;
                com.BuscarPathProgramaArreglo(p, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                pDataOUT = pDataOUT2;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// /// Metodo que genera una generica para efectuar la transaccion sql de coordinaciones de programacion
        /// </summary>
        /// <param name="pDataIN"></param>
        /// <returns></returns>
        public int GenerarRMT(object pDataIN)
        {
            try
            {  
                // The cast is inside the try, so a non-array input is wrapped as a COMException
                // like any other failure.
                object[] p = (object[])pDataIN;
                return com.GenerarRMT(p);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Metodo que asigna la empresa en el servidor
        /// </summary>
        /// <param name="pDataIN"></param>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            { 
                // Same in-try cast as GenerarRMT; there is no result to return.
                object[] p = (object[])pDataIN;
                com.AsignaEmpresa(p);
            } 
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// /// Metodo que recibe un cursor sql o una SP con devolucion de cursor y ejecuta la funcion en el servidor de Base de Datos
        /// </summary>
        /// <param name="pDataIN"></param>
        /// <param name="pDataOUT"></param>
        /// <param name="pStError"></param>
        /// <returns></returns>
        public int EjecutarSQL (object pDataIN, out object pDataOUT, out string pStError)
        {
            try {    
                object[] p = (object[])pDataIN;
                object[] pDataOUT2;
                int pReturn = com.EjecutarSQL(p, out pDataOUT2, out pStError);

                pDataOUT = pDataOUT2;
                return pReturn;
            }
        catch (System.ServiceModel.FaultException e)
        {
            throw new System.Runtime.InteropServices.COMException(e.Message);
        }
        catch (System.ServiceModel.CommunicationException)
            {
                // After reconnecting, the payload is cast and sent again. Errors from this second
                // attempt, including a failed cast, leave the method unwrapped.
                InicializaServer();

                object[] p = (object[])pDataIN;
                object[] pDataOUT2;
                int pReturn = com.EjecutarSQL(p, out pDataOUT2, out pStError);

                pDataOUT = pDataOUT2;
                return pReturn;
            }
        catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + MensajeInactividad);
            }
        catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }




        #endregion

        #region "AppEXTRA"

        /// <summary>
        /// Rebuilds the channel from the saved endpoint and replays the saved login. The contract
        /// requires sessions, so the new channel starts a new session that has to be logged in
        /// before the caller's retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_direccion,g_servicio);
            // The replay overwrites g_data_out and g_Txterror. A login that cannot reach the
            // server returns 0 here instead of throwing, so the caller's retry still goes ahead.
            int pResult = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            // Only a return of 1 counts as failure, and its error text becomes the COMException
            // message.
            if (pResult == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }


        /// <summary>
        /// Must be called before any other method. It saves the address and service name for later
        /// reconnects and replaces com with a new proxy.
        /// </summary>
        public void Set_Appserver (string pStDireccion, string pStServicio)
        {

            g_direccion = pStDireccion;
            g_servicio = pStServicio;

          
            // Dispose later casts this proxy to IClientChannel, so the object built here has to
            // implement that interface.
            com = new ServiceWrapper<AppServerInterop.ServiceReference.IAppServerWcf>(g_direccion, g_servicio).Channel;

        }

 

        /// <summary>
        /// Metodo liberador del objeto, close constructor, y eliminar objeto de memoria
        /// </summary>
        public void Dispose()
        {
            // A faulted WCF channel throws if closed, so it is aborted instead, while a healthy
            // one is closed normally. If com is null because Set_Appserver never ran, nothing
            // happens.
            if (com != null)
            {
                // Abort the channel if necessary.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
         }
   #endregion

  }
}
