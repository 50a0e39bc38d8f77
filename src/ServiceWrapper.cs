using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Joins the bridge to its application server: a session channel over net.tcp to the host
    /// valueA on the TCP port valueB.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
