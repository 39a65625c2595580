/*
 * Declares the three operations DirectoryServer implements. Each returns a raw WCF Message, so
 * callers get whatever XML the implementation builds, error documents included.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;

namespace Welsaro.DirectoryServer
{
    public interface IGetMediaServers
    {
        Message GetServers(string id);
    }

    public interface IGetConfigurationInformation
    {
        Message GetConfigurationFile(string configFileName);
    }

    public interface IGetCallServers
    {
        Message GetCallServers(string customerId);
    }
}
