/*
 * Declares the COM-visible interface for connection, login and helper calls; AppServerBridge
 * implements it by forwarding each method to the WCF service.
 */
using System;
using System.Runtime.InteropServices;

namespace AppServerInterop
{
    [Guid("A5D0B3CF-4CB9-49D4-AA43-B6768A741AA2"), ComVisible(true)]
    public interface IAppServerBridge
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel.
        /// </summary>
        void Set_Appserver(string pStDireccion, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
