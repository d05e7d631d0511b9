using System;
using System.Runtime.InteropServices;

namespace LoginBridge
{
    /// <summary>
    /// COM interface for the login and helper calls. Member order sets the COM dispatch layout, so
    /// new members go at the end.
    /// </summary>
    [Guid("E5247148-2FB9-4E61-9432-25A35A5EB3C4")]
    [ComVisible(true)]
    public interface ILoginClient
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }
}
