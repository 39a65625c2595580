using System;
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class SWVersionGet:GetMessage
    {
        public SWVersionGet(string message)
        {
            var swVersionString= ValueExtractor.ExtractValueBetweenBrackets(message);

            // new Version throws on text such as "1" or "ABC", so such replies make this
            // constructor throw.
            SWVersion = string.IsNullOrEmpty(swVersionString) ? new Version("0.0.0.0") : new Version(swVersionString);
        }

        public Version SWVersion { get; private set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "SWVERSION", SWVersion);
        }
    }
}
