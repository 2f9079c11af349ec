/*
 * Exposes a COM class that forwards each call to a sessionful WCF channel held in com. On the way
 * in, variant arguments become object arrays, and on the way out, returned arrays go back as plain
 * objects. Most failures leave as COMException, but the message is built differently for server
 * faults, connection losses, timeouts and other errors. Several methods answer a
 * CommunicationException by calling InicializaServer, which rebuilds the channel and replays the
 * stored login, and then repeat the call once. Set_Appserver must run before any call.
 * ProgramLogin must run before any retry, because the retry reuses the address kept by
 * Set_Appserver and the login data kept by ProgramLogin.
 */
using System;
using System.ServiceModel;

namespace KBiHvextBD
{
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("KBiHvextBD.KBiHvext")]
    [System.Runtime.InteropServices.GuidAttribute("12ABA1F9-4B88-4E37-AE8B-83EC64177DC0")]
    public partial class KBiHvext : IKBiHvext, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel that every method calls through, replaced by Set_Appserver. It is null until
        /// Set_Appserver runs, so calls made before that end in a COMException built from a
        /// NullReferenceException.
        /// </summary>
        ServiceReference.IAppServerWcf com;
        /// <summary>
        /// Last login input passed to ProgramLogin, replayed by InicializaServer after a
        /// reconnection.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the output and error text of the replayed login; only g_Txterror is read, as the
        /// message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint name and address from the last Set_Appserver, used to rebuild the channel on
        /// reconnection.
        /// </summary>
        private string g_endpointConfigurationName;
        private string g_remoteAddress;

        //Variables de Appserver Controller
        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // Faults from the server are passed on with their message only. Connection loss
            // reconnects and retries once, and a failure in that retry reaches the COM client
            // unwrapped. A timeout is not retried, because the server may already have applied
            // the delta.
            try
            {
                // A null result becomes DBNull.Value, which COM interop passes as a Null variant
                // instead of an empty one.
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return obj == null ? DBNull.Value : obj;

            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // ErrorCount and OwnerData reach the caller from this second call, made on the new
                // channel.
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return obj == null ? DBNull.Value : obj;
            }
            catch (TimeoutException exception)
            {
                // The COM error text is the exception type name followed directly by the class's
                // fixed inactivity Message, not the exception's own message.
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                // Any other exception keeps its type name and message, joined without a separator.
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string, so the server always receives a
            // string.
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";

            // Params is always sent as an object[]: an array goes as it is and anything else is
            // wrapped in a one-element array; e.g. DBNull becomes "" and then { "" }, and 5
            // becomes { 5 }.
            object[] ArrParams;

            if (Params is object[] && !(Params is System.DBNull))
                ArrParams = (object[]) Params;
            else
            {
                ArrParams = new Object[1];
                ArrParams[0] = Params;
            }

            try
            {
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrParams, ref OwnerData);
                // The caller's Params is set to "" after the call, so whatever the server wrote
                // back into ArrParams is not returned through it.
                Params = "";
                return obj;

            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                // Unlike the other AS_ methods, a timeout here also reconnects and retries once;
                // an exception from that retry escapes the handlers unconverted.
                InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // DBNull is replaced by { "" }. Any other value must already be an object[], since the
            // cast runs before the try and a failed cast is not turned into a COMException by this
            // method.
            object[] ArrData;
            if (Data is System.DBNull)
            {
                ArrData = new Object[1];
                ArrData[0] = "";
            }
            else
                ArrData = (object[]) Data;

            try
            {
                // The server's result is returned as is, without the null-to-DBNull step of
                // AS_ApplyUpdates.
                return com.AS_DataRequest(ProviderName, ArrData);

            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, ArrData);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_ApplyUpdates: a lost connection reconnects and retries
        /// once, while faults, timeouts and other errors become COMException.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();

            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // The result and OwnerData come straight from the server; OwnerData passes by
                // reference in both the first call and the retry.
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, Int32 RequestType, ref object OwnerData)
        {
            try
            {
                // Row goes through as a plain object, without the array wrapping of AS_GetRecords.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                // No reconnection here: a lost connection becomes a COMException carrying only the
                // exception's message, and com is left as it was.
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        //Variables de Login
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, even if the login then fails, so InicializaServer always
                // replays the most recent login input.
                g_data_in = p_data_in;
                Object[] pDataOUTAux;
                // A p_data_in that is not an object[] fails this cast inside the try and reaches
                // the caller as a COMException with the cast error's message.
                int lInRespuesta = com.ProgramLogin((Object[]) p_data_in, out pDataOUTAux, out p_txtError);
                p_data_out = pDataOUTAux;

                return lInRespuesta;
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                // Connection loss and timeout are reported through the out values instead of an
                // exception: p_data_out becomes a boxed 0, p_txtError the exception message and
                // the result 0, which InicializaServer does not treat as a failed login.
                p_data_out = 0;
                p_txtError = exception.Message;
                return 0;
            }
            catch (TimeoutException exception)
            {
                p_data_out = 0;
                p_txtError = exception.Message;
                return 0;
            }
            catch (Exception exception)
            {
                // Other errors, including a NullReferenceException while com is unset, give a
                // COMException with the message only, without the type name used by the other
                // methods.
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
        }

        //Variables de QueryBD
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] paramAux;
            // DBNull is replaced by { "" }; any other value is cast to object[] before the try, so
            // a non-array input fails outside the COMException handling.
            if (!(pDataIN is System.DBNull))
            {
                paramAux = (Object[]) pDataIN;
            }
            else
            {
                paramAux = new Object[1];
                paramAux[0] = "";
            }
            try
            {
                Object[] pDataOUTAux;
                int lInRespuesta = com.Generic(paramAux, out pDataOUTAux);
                pDataOUT = pDataOUTAux;
                return lInRespuesta;
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                // Neither connection loss nor timeout is retried; both give the type name followed
                // by the fixed inactivity Message.
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + exception.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                // No retry; here the type name and message are separated by two spaces, as in the
                // methods below.
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
        //Variables del Hijo

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Void call: connection loss and timeout are not retried, and every exception kind
                // becomes a COMException.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                Object[] pDataOUTAux;
                // pArrPrograma must be an object[]; the cast is inside the try, so a wrong type
                // ends in a COMException naming InvalidCastException. The three strings pass
                // through unchanged.
                com.BuscarPathProgramaArreglo((Object[]) pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTAux);
                pDataOUT = pDataOUTAux;
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The server's int result is returned as is; a failed cast or channel error
                // becomes a COMException, as in BuscarPathProgramaArreglo.
                return com.GenerarRMT((Object[]) pDataIN);
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Void call with no retry; pDataIN must be an object[], as in GenerarRMT.
                com.AsignaEmpresa((Object[]) pDataIN);
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
        {
            try
            {
                Object[] pDataOUTAux;
                int lInRespuesta = com.EjecutarSQL((Object[]) pDataIN, out pDataOUTAux, out pStError);
                pDataOUT = pDataOUTAux;

                return lInRespuesta;
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // A lost connection reconnects, logs in again with the stored data and re-sends
                // the same statement once. Exceptions from this retry, including a COMException
                // from a failed login, are not converted here.
                InicializaServer();
                Object[] pDataOUTAux;
                int lInRespuesta = com.EjecutarSQL((Object[]) pDataIN, out pDataOUTAux, out pStError);
                pDataOUT = pDataOUTAux;

                return lInRespuesta;
            }
            catch (TimeoutException exception)
            {
                // Not retried: the server may still run or have run the statement.
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }

        public int DiviPol(object pDataIn, out object pDataOut, out String pStError)
        {
            try
            {
                Object[] pDataOUTAux;
                // Same shape as EjecutarSQL but with no retry; the out values come only from a
                // completed server reply.
                int lInRespuesta = com.DiviPol((Object[]) pDataIn, out pDataOUTAux, out pStError);
                pDataOut = pDataOUTAux;
                return lInRespuesta;
            }
            catch (FaultException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.Message);
            }
            catch (CommunicationException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + Message);
            }
            catch (Exception exception)
            {
                throw new System.Runtime.InteropServices.COMException(exception.GetType().FullName + "  " + exception.Message);
            }
        }
    }
}
