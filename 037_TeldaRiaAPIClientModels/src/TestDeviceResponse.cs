namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class TestDeviceResponse
    {
        /// <summary>
        /// Initializes a new instance of the TestDeviceResponse class.
        /// </summary>
        public TestDeviceResponse() { }

        /// <summary>
        /// Initializes a new instance of the TestDeviceResponse class.
        /// </summary>
        public TestDeviceResponse(IList<TestDevices> testDevices = default(IList<TestDevices>))
        {
            // The JSON name and the element class are both TestDevices, plural, even for a single
            // device.
            TestDevices = testDevices;
        }

        [JsonProperty(PropertyName = "testDevices")]
        public IList<TestDevices> TestDevices { get; set; }

    }
}
