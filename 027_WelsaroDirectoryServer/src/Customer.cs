/*
 * Defines the XML-serializable shape of the call-server list file. Each Customer has an NCSGID
 * attribute and a list of CallServer entries whose element text is the alias.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Welsaro.DirectoryServer
{
    [Serializable]
    public class Customer
    {
        [XmlAttribute]
        public string NCSGID { get; set; }
        public List<CallServer> CallServers { get; set; }
    }

    [Serializable]
    public class CallServer
    {
        [XmlText]
        public string Alias { get; set; }

        [XmlAttribute("referenceDigits")]
        public int ReferenceDigits { get; set; }

        [XmlAttribute("prefix")]
        public string Prefix { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances while reading.
        /// </summary>
        public CallServer()
        {

        }

        public CallServer(string alias)
        {
            this.Alias = alias;
        }
    }
}
