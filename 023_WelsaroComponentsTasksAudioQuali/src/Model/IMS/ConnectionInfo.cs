namespace Welsaro.Components.Tasks.AudioQuality.Model.IMS
{
    /// <summary>
    /// The connection side of the calling client that ImsClient wraps (known only at run time).
    /// </summary>
    public class ConnectionInfo
    {
        private readonly object _instance;

        public ConnectionInfo(object imsClient)
        {
            _instance = imsClient;
        }
    }
}
