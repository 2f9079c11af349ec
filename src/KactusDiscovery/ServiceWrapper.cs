using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Makes the channel of contract T for a client endpoint of the host program's configuration
    /// file (system.serviceModel/client), at the server's address.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string endpointConfigurationName, string remoteAddress)
        {
            Channel = new ChannelFactory<T>(endpointConfigurationName, new EndpointAddress(remoteAddress)).CreateChannel();
        }
    }
}
