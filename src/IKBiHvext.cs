/*
 * Declares the COM-visible interface that KBiHvext implements, under a fixed GUID so COM clients
 * can bind to it. Data travels as untyped object parameters, which COM passes as variants and
 * which the implementation casts to object arrays before calling the server.
 */
using System;
using System.Runtime.InteropServices;

namespace KBiHvextBD
{
    [ComVisible(true), Guid("60640C7A-D8AE-4836-8B33-7D50BE8117F8")]
    public interface IKBiHvext
    {
        void Set_Appserver(string endpointConfigurationName, string remoteAddress);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int DiviPol(object pDataIn, out object pDataOut, out string pStError);
    }
}
