using System.Xml.Serialization;

namespace Welsaro.NomadConfigurationService.Data
{
    /// <summary>
    /// The root of servers.xml, as described by ServerSchema.xsd.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://tempuri.org/ServerSchema.xsd")]
    [XmlRoot(Namespace = "http://tempuri.org/ServerSchema.xsd", IsNullable = false)]
    public partial class Servers
    {
        [XmlElement("Server")]
        public ServersServer[] Server { get; set; }
    }

    /// <summary>
    /// One server entry: its name, the audio server URL and the CDR alias.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://tempuri.org/ServerSchema.xsd")]
    public partial class ServersServer
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public string CDRAlias { get; set; }
    }
}
