/*
 * Loads a server list from an XML file in a data directory, first checking it against an XSD
 * schema and then deserializing it with XmlSerializer. The constructor builds both file paths and
 * passes them to ValidateAndParseServersFile, which calls ValidateAgainstSchema before reading
 * anything. If validation or parsing fails, Servers stays null. SaveServers writes a Servers
 * object as UTF-8 XML to whatever path it receives.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;

namespace Welsaro.NomadConfigurationService.Data
{
    public class NCSData
    {
        # region Local Variables
        private const string ServersFileName = "servers.xml";
        private const string ServerSchemaName = "ServerSchema.xsd";
        private readonly string _serverFilePath;
        private readonly string _schemaUri;

        private Servers _servers;
        # endregion
        # region Properties
        public Servers Servers
        {
            get { return _servers; }
            private set { _servers = value; }
        }
        #endregion

        public NCSData(string appDataPath = ".")
        {
            // Paths are joined with a backslash, so the default "." gives ".\servers.xml" and
            // ".\ServerSchema.xsd".
            _serverFilePath = $"{appDataPath}\\{ServersFileName}";
            _schemaUri = $"{appDataPath}\\{ServerSchemaName}";
            try
            {
                // Passing the field by ref lets the parser assign it directly; a false result
                // leaves it null without throwing.
                ValidateAndParseServersFile(_serverFilePath, _schemaUri, ref _servers);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static void SaveServers(string schemaUri, Servers servers)
        {
            try
            {
                XmlTextWriter writer = new XmlTextWriter(schemaUri, System.Text.Encoding.UTF8);

                XmlSerializer xmlSerializer = new XmlSerializer(servers.GetType());
                xmlSerializer.Serialize(writer, servers);
                writer.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Rethrows after logging, so callers still see the failure.
                throw;
            }
        }

        public static bool ValidateAgainstSchema(string targetNamespace, string schemaUri, string inputUri)
        {
            bool isValidDeviceFile = true;

            // Missing arguments or files give false rather than an exception.
            if (string.IsNullOrEmpty(schemaUri) ||
                !File.Exists(schemaUri) ||
                string.IsNullOrEmpty(targetNamespace) ||
                string.IsNullOrEmpty(inputUri) ||
                !File.Exists(inputUri))
                return false;

            XmlSchemaSet myschemaset = new XmlSchemaSet();

            myschemaset.Add(targetNamespace, schemaUri);

            XmlReaderSettings _settings = new XmlReaderSettings();
            _settings.ValidationType = ValidationType.Schema;
            _settings.Schemas = myschemaset;
            // Because a handler is attached, validation problems raise events instead of
            // exceptions, and any one of them marks the file invalid.
            _settings.ValidationEventHandler += new ValidationEventHandler((sender, args) => { isValidDeviceFile = false; });

            // Reading every node to the end is what drives validation, so the flag is only final
            // after the loop.
            XmlReader _reader = XmlReader.Create(inputUri, _settings);

            while (_reader.Read()) ;

            _reader.Close();

            return isValidDeviceFile;
        }

        public static bool ValidateAndParseServersFile(
            string inputUri,
            string schemaUri,
            ref Servers servers)
        {
            // This namespace has to match the schema's targetNamespace for the schema set to
            // validate the file.
            bool validResult = ValidateAgainstSchema("http://tempuri.org/ServerSchema.xsd",
                schemaUri,
                inputUri);

            if (validResult)
            {
                try
                {
                    XmlTextReader reader = new XmlTextReader(inputUri);
                    // DTDs are rejected and no resolver is set, so external resources are not
                    // loaded while deserializing.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(Servers));

                    servers = (Servers)serializer.Deserialize(reader);

                    reader.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    // If deserialization throws, servers is never assigned and the method reports
                    // failure.
                    validResult = false;
                }
            }
            return validResult;
        }
    }
}
