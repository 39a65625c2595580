/*
 * Parses a dotted four-part software version from a GET SWVERSION reply and maps one of its parts
 * to an F2MSWVersion value.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    using System;

    #endregion

    public class SWVersionGet : GetMessage
    {
        public SWVersionGet(string[] args)
        {
            var versionString = args[1].Split('.');

            int major = int.Parse(versionString[0]);
            int minor = int.Parse(versionString[1]);
            int rev = int.Parse(versionString[2]);
            int build = int.Parse(versionString[3]);

            this.SWVersion = new Version(major, minor, rev, build);

            if (this.SWVersion.Build == 4)
            {
                this.F2MVersion = F2MSWVersion.Version2_05_04;
            }
            else if (this.SWVersion.Build == 5)
            {
                this.F2MVersion = F2MSWVersion.Version2_05_05;
            }
            else if (this.SWVersion.Build == 6)
            {
                this.F2MVersion = F2MSWVersion.Version2_05_06;
            }
        }

        public Version SWVersion { get; set; }

        public F2MSWVersion F2MVersion { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "SWVERSION",
                SWVersion);
        }
    }
}
