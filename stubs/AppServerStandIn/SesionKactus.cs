// Stand-in del servidor de aplicaciones Kactus: una sesion (una conexion). Responde a partir de lo que recibe y
// de la sesion; las llamadas cuyo trabajo real es la logica de negocio de Kactus devuelven lo que recibieron.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using AppServerInterop.ServiceReference;

namespace AppServerStandIn
{
    class SesionKactus : IAppServerWcf
    {
        readonly ServidorKactus servidor;
        bool logueado;
        object empresa;

        public SesionKactus(ServidorKactus servidor)
        {
            this.servidor = servidor;
        }

        void Validar()
        {
            if (!logueado)
                throw new FaultException("Sesion sin login: ejecute ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            logueado = servidor.Usuario.Equals(pDataIN[0]) && servidor.Clave.Equals(pDataIN[1]);
            pDataOUT = logueado ? new object[] { pDataIN[0] } : new object[0];
            pStError = logueado ? "" : "Usuario o clave invalidos: " + pDataIN[0];
            return logueado ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Validar();
            List<object> filas = servidor.Proveedores.GetOrAdd(ProviderName, _ => new List<object>());
            lock (filas)
                filas.AddRange((object[])Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Validar();
            if (!servidor.Proveedores.TryGetValue(ProviderName, out List<object> filas))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            object[] registros;
            lock (filas)
                registros = filas.Take(Count == -1 ? filas.Count : Count).ToArray();
            RecsOut = registros.Length;
            OwnerData = Params;
            return registros;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Validar();
            return new object[] { ProviderName, Data };
        }

        public object AS_GetProviderNames()
        {
            Validar();
            return string.Join(",", servidor.Proveedores.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Validar();
            return new object[] { ProviderName, OwnerData };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Validar();
            return new object[] { ProviderName, Row, RequestType };
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Validar();
            OwnerData = new object[] { ProviderName, CommandText, Params };
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Validar();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Validar();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Validar();
            servidor.Salidas.Enqueue(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Validar();
            pDataOUT = new object[] { pArrPrograma, pStParams, pStTipUsua, pStCodUsua };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Validar();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Validar();
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Validar();
            pDataOUT = new[] { empresa }.Concat(pDataIN).ToArray();
            pStError = "";
            return pDataIN.Length;
        }
    }
}
