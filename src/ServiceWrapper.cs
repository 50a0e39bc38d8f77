using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Joins the bridge to its application server: a session channel over net.tcp to the given
    /// host and TCP port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + host + ":" + port + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
