using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the back end's WCF service: net.tcp (the contract requires a session) at net.tcp://{host:port}/{service}.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}
