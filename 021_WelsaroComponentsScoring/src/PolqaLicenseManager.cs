/*
 * Activates a POLQA license through the analyzer library's Activation class and reports the
 * outcome as a plain bool. The result is true only when registration returns true, and false when
 * it returns false or null or throws. Parameter logging is switched on by the presence of marker
 * files.
 */
using log4net;
using PolqaAnalyzer;
using System;
using System.IO;

namespace Welsaro.Components.Scoring
{
    public class PolqaLicenseManager
    {
        private static log4net.ILog LogTo = log4net.LogManager.GetLogger(System.String.Format("{0} ", typeof(PolqaLicenseManager).Name));
        public bool Activate(string username, string password, string pool, string host, string licensetype, int useexisting, string serialnumber, int channels, string licenseCategory)
        {
            try
            {
                // The license class sent to the service is always "1".
                string licenseClass = "1";
                // Turn on LMS logging, if it was requested
                if (File.Exists(@"DevLmsServer.txt") || File.Exists(@"DebugMode.txt"))
                {
                    // The parameters are logged only when DevLmsServer.txt or DebugMode.txt exists
                    // in the current working directory, and the password is masked.
                    LogTo.Debug("host:" + host + ",useexisting:" + useexisting + ",channels:" + channels + ",username:" + username
                        + ",password:***" + ",pool:" + pool + ",licensetype:" + licensetype + "licenseClass=" + licenseClass + ",licenseCategory=" + licenseCategory
                        + ",serialnumber:" + serialnumber + ",host:" + host + ", useexisting:" + useexisting);
                }
                // Try to activate.  The use will be counted at this point.
                // (other processes may `ping` the license service to retain their use against this activation)
                LogTo.Debug("Activating");
                var _activation = new Activation();
                // RegisterAndActivate returns a nullable bool, and a null result counts as not
                // activated.
                bool? isActivated = _activation.RegisterAndActivate(
                    new object(),
                    username,
                    password,
                    pool,
                    serialnumber,
                    licensetype,
                    licenseClass,
                    licenseCategory,
                    channels,
                    host,
                    useexisting);
                if (isActivated != null)
                {
                    return isActivated.Value;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception during activation is logged and reported as false rather than
                // propagated.
                LogTo.Error("Error Activating", ex);
                return false;
            }
        }
    }
}
