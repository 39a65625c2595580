// Stands in for the licence activation of the vendor's PolqaAnalyzer assembly, which registers a
// POLQA licence with the vendor's licence server. That server can't be had: activation is always
// refused and nothing is registered.
namespace PolqaAnalyzer
{
    public class Activation
    {
        public bool? RegisterAndActivate(object lockObj, string username, string password, string pool,
            string serialNumber, string licenseType, string licenseClass, string licenseCategory, int channels,
            string host, int useExisting)
        {
            lock (lockObj)
            {
                return false;
            }
        }
    }
}
