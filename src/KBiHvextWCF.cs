/*
 * Holds the connection side of KBiHvext. Set_Appserver builds a WCF channel from an endpoint name
 * and an address and remembers both. InicializaServer rebuilds that channel and replays the stored
 * login for the retry paths, and Dispose closes or aborts the channel.
 */
using System;
using System.ServiceModel;
using KactusDiscovery;

namespace KBiHvextBD
{
    public partial class KBiHvext
    {
        /// <summary>
        /// Fixed inactivity text appended after the exception type name in the COM errors for
        /// timeouts and for communication failures that are not retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public KBiHvext()
        {
        }

        private void InicializaServer()
        {
            Set_Appserver(g_endpointConfigurationName, g_remoteAddress);
            int resultado = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            // Only a result of 1 counts as a failed login. A login that itself loses the
            // connection returns 0, and the retried call still goes ahead.
            if (resultado == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }
        public void Set_Appserver(string endpointConfigurationName, string remoteAddress)
        {
            g_endpointConfigurationName = endpointConfigurationName;
            g_remoteAddress = remoteAddress;
            // The previous channel is aborted once the new one is made, so that its session
            // does not stay open.
            var previous = com;
            com = new ServiceWrapper<ServiceReference.IAppServerWcf>(endpointConfigurationName, remoteAddress).Channel;
            if (previous != null)
                ((IClientChannel)previous).Abort();
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel cannot be closed gracefully, so it is aborted; otherwise Close
                // ends the session.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
    }
}
