using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a session channel for the contract T at net.tcp://host:port/Name, where Name is
    /// T's name without its leading I. The binding is built in code, since a COM library has no
    /// configuration file of its own.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            string address = "net.tcp://" + host + ":" + port + "/" + typeof(T).Name.Substring(1);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address)).CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
