using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates the WCF channel for contract T from the client endpoint that the host program's
    /// .config file holds for it, with the user name and password as its credentials.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string userName, string password)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>("*");
            factory.Credentials.UserName.UserName = userName;
            factory.Credentials.UserName.Password = password;
            Channel = factory.CreateChannel();
        }
    }
}
