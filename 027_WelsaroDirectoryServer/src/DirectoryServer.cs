/*
 * Answers WCF web GET requests with XML built from files in the executing assembly's folder:
 * server lists for a user group, call-server lists for a customer, and per-server configuration
 * files. A group request loads the directory server file in each helper. It matches UserGroup IDs
 * to MediaServer and CallPerformanceServer names and stamps both results with the group's mod
 * attribute. A configuration request looks up the server's configurationFileSpec in the same file,
 * loads that spec and substitutes the requested address. Each operation catches its own exceptions
 * and returns an error document from CreatePOXErrorMessage, so clients must check the root element
 * to tell success from failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml.XPath;
using System.Xml;
using System.Xml.Serialization;

namespace Welsaro.DirectoryServer
{
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceContract]
    public class DirectoryServer : IGetConfigurationInformation, IGetMediaServers, IGetCallServers
    {
        #region IGetMediaServers Members

        /// <summary>
        /// Implemented explicitly, so it is reachable only through IGetMediaServers, not as a
        /// public member of the class. The reply has a Servers root holding a MediaServers element
        /// and a CallPerformanceServers element.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/Servers/Group={id}")]
        Message IGetMediaServers.GetServers(string id)
        {
            Message xmlMsg = null;
            string fileName = GetDirectoryServerFilePath();

            try
            {
                // check if file exists
                if (File.Exists(fileName))
                {
                    string modifiedDateTime;

                    // Must run first because it supplies the mod value stamped on both results. It
                    // throws when no UserGroup matches id, which the catch below turns into an
                    // error document.
                    List<string> mediaServerList = getMediaServerListForGroupID(fileName, id, out modifiedDateTime);
                    // Reloads the same file. A matched group with no CallPerformanceServer
                    // children gives an empty list, which later yields an empty
                    // CallPerformanceServers element rather than an error.
                    List<string> callServerList = getCallPerformanceServerListForGroupID(fileName, id);

                    XElement elements = this.getXMLofMediaServersFromList(fileName, mediaServerList, modifiedDateTime);
                    XElement callServerElements = this.getXmlofCallPerformanceServers(fileName, callServerList, modifiedDateTime);

                    XDocument doc = new XDocument(
                                        new XElement("Servers", elements, callServerElements)
                                        );

                    //Create XMLdocument and Message
                    XmlDocument xmlDoc = new XmlDocument();
                    // Round-tripping the string into an XmlDocument gives a DOM node that
                    // XmlNodeReader can stream as the message body.
                    xmlDoc.LoadXml(doc.Root.ToString());

                    // MessageVersion.None writes the body as plain XML with no SOAP envelope,
                    // which suits the WebGet binding.
                    xmlMsg = Message.CreateMessage(MessageVersion.None, "*", new XmlNodeReader(xmlDoc.DocumentElement));
                }
                else
                {
                    //file doesn't exist
                    throw new Exception("Unable to locate directory server file on server");
                }
            }
            catch (Exception ex)
            {
                // Any failure in the block, including a missing file or an unknown group, becomes
                // an error element carrying the exception type and message.
                xmlMsg = Message.CreateMessage(MessageVersion.None, "*", new XmlNodeReader(CreatePOXErrorMessage(ex).DocumentElement));
            }

            return xmlMsg;
        }

        #endregion

        #region IGetCallServers Members

        /// <summary>
        /// Deserializes the whole call-server file as a list of Customer. It then serializes only
        /// the matching customer's CallServers under a CallServers root.
        /// </summary>
        [WebGet(UriTemplate = "/CallServers/Group={customerId}")]
        [OperationContract]
        public Message GetCallServers(string customerId)
        {
            Message xmlMsg = null;
            string callServerInfoFileLocation = GetCallServerInfoFile();

            try
            {
                if (File.Exists(callServerInfoFileLocation))
                {
                    // No XmlRootAttribute is given, so the file's root element must use the
                    // serializer's default name for this list type, ArrayOfCustomer.
                    XmlSerializer x = new XmlSerializer(typeof(List<Customer>));

                    List<Customer> cList;

                    using (TextReader reader = new StreamReader(callServerInfoFileLocation))
                    {
                        cList = (List<Customer>)x.Deserialize(reader);
                    }

                    // Takes the first customer whose NCSGID equals customerId exactly, with a
                    // case-sensitive comparison. Later customers with the same id are ignored.
                    Customer target = cList.FirstOrDefault(i => i.NCSGID == customerId);

                    if (target != null)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        XPathNavigator expetedXML = xmlDoc.CreateNavigator();

                        // Writing through the navigator's AppendChild writer fills xmlDoc
                        // directly. The using block closes the writer, which completes the
                        // appended content before DocumentElement is read below.
                        using (XmlWriter xmlWriter = expetedXML.AppendChild())
                        {
                            // Replaces the default ArrayOfCallServer root name with CallServers.
                            // Each entry becomes a CallServer element with referenceDigits and
                            // prefix attributes and the alias as text.
                            XmlSerializer callServersSerializer = new XmlSerializer(typeof(List<CallServer>), new XmlRootAttribute("CallServers"));
                            callServersSerializer.Serialize(xmlWriter, target.CallServers);
                        }
                        xmlMsg = Message.CreateMessage(MessageVersion.None, "*", xmlDoc.DocumentElement);
                    }
                    else
                    {
                        // An unknown customer id goes through the same error-document path as a
                        // missing file.
                        throw new Exception(string.Format("NGCSID: {0} not found", customerId));
                    }
                }
                else
                {
                    throw new Exception("Unable to locate Call Server list file on server");
                }
            }
            catch (Exception ex)
            {
                xmlMsg = Message.CreateMessage(MessageVersion.None, "*", new XmlNodeReader(CreatePOXErrorMessage(ex).DocumentElement));
            }

            return xmlMsg;
        }

        #endregion

        #region IGetConfigurationInformation Members

        /// <summary>
        /// Gets the Media Server Configuration File for the selected media server
        /// If the server address passed is "default", then the default configuration file is retrieved from the 
        /// directory
        /// </summary>
        /// <param name="serverAddress"></param>
        /// <returns></returns>
        [WebGet(UriTemplate = "/Servers/{serverAddress}/Config")]
        [OperationContract]
        public Message GetConfigurationFile(string serverAddress)
        {
            Message xmlMsg = null;
            string configFileName;
            bool defaultSpecFile = false;

            try
            {
                // Only the exact string "default" skips the directory lookup and loads default.xml
                // unchanged. Any other value must match a MediaServer name attribute and is also
                // the address substituted into the spec.
                if (serverAddress != "default")
                {
                    configFileName = GetSpecFileForServer(serverAddress);
                }
                else
                {
                    configFileName = "default";
                    defaultSpecFile = true;
                }

                // The spec name gets ".xml" appended and is resolved in the assembly's folder; for
                // example, a configurationFileSpec of spec1 becomes spec1.xml there. The Uri round
                // trip turns the combined string back into a local file path.
                string testURIString = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), string.Format("{0}.xml", configFileName));
                Uri testURI = new Uri(testURIString);
                string fileName = testURI.LocalPath;

                // check if file exists
                if (File.Exists(fileName))
                {
                    // open the file and return the contents 
                    XmlDocument xmlDoc = new XmlDocument();

                    // A malformed spec file throws here and is reported through the catch like any
                    // other error.
                    XElement fileXML = XElement.Load(fileName);
                    XElement outputXML;

                    // If the configuration file for the given media server is requested, then
                    // modify the Mediaserver address in the configuration file based on the address
                    // included in the query string
                    if (!defaultSpecFile)
                    {
                        // Changes fileXML in place and returns that same element.
                        outputXML = ModifyAddressinSpecFile(fileXML, serverAddress);
                    }
                    else
                        outputXML = fileXML;

                    xmlDoc.LoadXml(outputXML.ToString());

                    xmlMsg = Message.CreateMessage(MessageVersion.None, "*", new XmlNodeReader(xmlDoc.DocumentElement));
                }
                else
                {
                    //file doesn't exist
                    throw new Exception(string.Format("Unable to locate configuration file {0}.xml on server", configFileName));
                }
            }
            catch (Exception ex)
            {
                xmlMsg = Message.CreateMessage(MessageVersion.None, "*", new XmlNodeReader(CreatePOXErrorMessage(ex).DocumentElement));
            }

            return xmlMsg;
        }

        #endregion

        /// <summary>
        /// Helper function to parse the directoryServer.xml file
        /// for a media server matching the given Group ID
        /// </summary>
        /// <param name="fileName">file path and name of directory server file on server</param>
        /// <param name="id">User Group ID to lookup</param>
        /// <returns></returns>
        private List<string> getMediaServerListForGroupID(string fileName, string id, out string lastModifiedDateTime)
        {
            try
            {
                // Copies every UserGroup whose ID matches into an AvailableServers wrapper, so
                // media-server names from all matching groups are merged. A UserGroup without an
                // ID attribute throws during this query.
                XElement doc = XElement.Load(fileName);

                XElement root = new XElement("AvailableServers",
                                from e in doc.Descendants("UserGroup")
                                where e.Attribute("ID").Value == id
                                select new XElement(e)
                                );

                List<string> mediaServerList = new List<string>();
                // The extra wrapper is used only to reach the first matching UserGroup for its mod
                // attribute.
                XElement parent = new XElement("MyElement", root.Elements("UserGroup"));
                // When no group matches, Element returns null and this line throws. The bare catch
                // turns that failure, and any missing attribute, into a "not found" message with
                // no inner exception.
                lastModifiedDateTime = parent.Element("UserGroup").Attribute("mod").Value;

                var result = from c in root.Elements("UserGroup").Elements("MediaServer")
                             select c;

                foreach (XElement el in result)
                {
                    mediaServerList.Add(el.Attribute("name").Value);
                }

                return mediaServerList;
            }
            catch
            {
                throw new Exception(string.Format("User Group ID: {0} not found", id));
            }
        }

        /// <summary>
        /// Uses the same group match as the media-server lookup but collects CallPerformanceServer
        /// names. A missing group gives an empty list rather than an error, and failures keep the
        /// original exception as the inner exception.
        /// </summary>
        private List<string> getCallPerformanceServerListForGroupID(string fileName, string id)
        {
            try
            {
                XElement doc = XElement.Load(fileName);

                XElement root = new XElement("AvailableServers",
                                from e in doc.Descendants("UserGroup")
                                where e.Attribute("ID").Value == id
                                select new XElement(e)
                                );

                List<string> callPerformanceServerList = new List<string>();

                var result = from c in root.Elements("UserGroup").Elements("CallPerformanceServer")
                             select c;

                foreach (XElement el in result)
                {
                    callPerformanceServerList.Add(el.Attribute("name").Value);
                }

                return callPerformanceServerList;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("User Group ID: {0} not found", id), ex);
            }
        }

        /// <summary>
        /// Returns XML of Media Servers in List from Directory Server File
        /// </summary>
        /// <param name="fileName">file path and name of directory server file on server</param>
        /// <param name="servers">string list of media servers</param>
        /// <returns></returns>
        private XElement getXMLofMediaServersFromList(string fileName, List<string> servers, string modifiedDateTime)
        {
            try
            {
                XElement doc = XElement.Load(fileName);

                // Searches every MediaServers section for MediaServer elements whose name is in
                // the list. The output follows file order, not list order, and a name that appears
                // in two sections is returned twice. Example: the list [A, C] checked against file
                // entries A, B, C yields copies of A and C.
                XElement result = new XElement("MediaServers",  // root
                                    from e in doc.Descendants("MediaServers").Elements("MediaServer")
                                    where servers.Contains(e.Attribute("name").Value)
                                    select new XElement(e)
                                    );
                // set the date last modified for the returned Media Servers
                result.SetAttributeValue("dateModified", modifiedDateTime);

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Error Retrieving Server information for Group", ex);
            }
        }

        /// <summary>
        /// Works like getXMLofMediaServersFromList for CallPerformanceServer entries and stamps the
        /// same group dateModified value.
        /// </summary>
        private XElement getXmlofCallPerformanceServers(string fileName, List<string> servers, string modifiedDateTime)
        {
            try
            {
                XElement doc = XElement.Load(fileName);

                XElement result = new XElement("CallPerformanceServers",  // root
                                    from e in doc.Descendants("CallPerformanceServers").Elements("CallPerformanceServer")
                                    where servers.Contains(e.Attribute("name").Value)
                                    select new XElement(e)
                                    );
                // set the date last modified for the returned Call Performance Servers
                result.SetAttributeValue("dateModified", modifiedDateTime);

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Error retrieving call performance server information for group", ex);
            }
        }

        /// <summary>
        /// Unlike the group helpers, this reads only the MediaServers child directly under the root
        /// and ignores deeper sections. It returns the configurationFileSpec of the first
        /// MediaServer whose name matches.
        /// </summary>
        private string GetSpecFileForServer(string serverName)
        {
            //open the DirectoryServer file
            XElement doc = XElement.Load(GetDirectoryServerFilePath());
            IEnumerable<XElement> serverList = from i in doc.Element("MediaServers").Elements("MediaServer")
                                               where i.Attribute("name").Value == serverName
                                               select i;

            // The loop returns on its first element, so reaching the throw below means no server
            // matched.
            foreach (XElement serverNode in serverList)
            {
                //return the configuration file spec field
                return serverNode.Attribute("configurationFileSpec").Value;
            }

            throw new Exception("Server Not Found in Directory Server list");
        }

        /// <summary>
        /// Modifies the address in the spec file with the address parsed in the Spec file query string
        /// </summary>
        /// <param name="specFile"></param>
        /// <param name="serverAddress"></param>
        /// <returns></returns>
        private XElement ModifyAddressinSpecFile(XElement specFile, string serverAddress)
        {
            try
            {
                // Expects a DatumServerConfiguration child that holds Server elements. A missing
                // child or a Server without an address attribute throws and is reported as a
                // layout problem.
                IEnumerable<XElement> serverInfoList = from i in specFile.Element("DatumServerConfiguration").Elements("Server")
                                                       select i;

                foreach (XElement el in serverInfoList)
                {
                    // Replaces each ##address## placeholder in every Server address. For example,
                    // "##address##:9000" with serverAddress host1 becomes "host1:9000"; addresses
                    // without the placeholder stay unchanged.
                    el.Attribute("address").Value = el.Attribute("address").Value.Replace("##address##", serverAddress);
                }

                // return the modified XML
                return specFile;
            }
            catch
            {
                throw new Exception("Problem with Configuration File layout");
            }
        }

        /// <summary>
        /// Builds an error element with error_type and error_msg children from the exception's full
        /// type name and message. Inner exceptions are left out, so wrapped causes from the helpers
        /// never reach the client.
        /// </summary>
        private XmlDocument CreatePOXErrorMessage(Exception ex)
        {
            string errorMessage = ex.Message;

            string errorType = ex.GetType().ToString();

            XElement errXML = new XElement("error",
                                new XElement("error_type", errorType),
                                new XElement("error_msg", errorMessage)
                                );

            XmlDocument xmlDoc = new XmlDocument();

            //Create the Document and load the errXML element.
            XDocument errorDoc = new XDocument(errXML);

            // Load into an XMLDocument
            xmlDoc.LoadXml(errorDoc.Root.ToString());

            return xmlDoc;
        }

        private string GetDirectoryServerFilePath()
        {
            // Appends ".xml" to the directoryServerFile setting and resolves it in the assembly's
            // code base folder. The path is recomputed on every call.
            string testURIString = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), Properties.Settings.Default.directoryServerFile + ".xml");
            Uri testURI = new Uri(testURIString);
            return testURI.LocalPath;
        }

        private string GetCallServerInfoFile()
        {
            // Unlike the directory file, the CallServerInfoFile setting is used as it stands, so
            // it must include its own extension.
            string testURIString = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), Properties.Settings.Default.CallServerInfoFile);
            Uri testURI = new Uri(testURIString);
            return testURI.LocalPath;
        }
    }
}
