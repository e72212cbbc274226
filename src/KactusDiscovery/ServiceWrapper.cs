using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the WCF channel for contract T from the client endpoint that the host program's
    /// .config file holds for it. valueA and valueB are the user-name credentials.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>("*");
            factory.Credentials.UserName.UserName = valueA;
            factory.Credentials.UserName.Password = valueB;
            Channel = factory.CreateChannel();
        }
    }
}
