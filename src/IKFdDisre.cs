/*
 * Declares the COM-visible contract for the class that forwards these calls to a WCF service. The
 * object parameters let COM clients pass variants, which the implementation casts to object[]
 * before the call.
 */
using System;
using System.Runtime.InteropServices;

namespace KFdDisreBD
{
    [ComVisible(true)
        , Guid("82DC0A9D-4C35-438A-AA46-0FB8C72AD7B7")
    ]
    public interface IKFdDisre
    {
        /// <summary>
        /// Creates the service channel, so it must be called before any other member.
        /// </summary>
        void Set_Appserver(string host, string port);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out  object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
