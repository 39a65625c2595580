/*
 * Talks to an HTTP activation service: each public call checks its arguments, then
 * SendActivationCommand builds an XML request named after the command and tagged with a fresh GUID
 * requestId. The request is DES-CBC encrypted, Base64 encoded and wrapped in an ActivationRequest
 * envelope carrying ACTIVATION_VERSION, then POSTed to the URL. The reply is scanned for an
 * ActivationResponse element. A matching version with result "ok" is decrypted, checked against
 * the requestId and turned into ActivationData, while other results become thrown exceptions.
 * Transport failures become ActivationException with a message chosen by WebExceptionStatus, and
 * Timeout and Proxy are applied to each request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;


using com.veldelix.activation.exceptions;

namespace com.veldelix.Activation
{
    public class ActivationServer
    {
        private string _url;
        /// <summary>
        /// EncryptString and DecryptString both use this key and IV pair, so replies can only be
        /// read if they were encrypted with the same pair.
        /// </summary>
        private byte[] _key = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
        private byte[] _initVector = { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };

        /// <summary>
        /// Written into the request envelope's version attribute; ProcessResponse also requires the
        /// reply's version attribute to equal this string exactly.
        /// </summary>
        public const string ACTIVATION_VERSION = "1.0";

        /// <summary>
        /// Given in milliseconds as HttpWebRequest.Timeout expects; 0 leaves the request's own
        /// default in place.
        /// </summary>
        private int timeout;
        /// <summary>
        /// Null leaves the request's default proxy in place.
        /// </summary>
        private IWebProxy proxy;

        public IWebProxy Proxy
        {
            get { return proxy; }
            set { proxy = value; }
        }

        public ActivationServer(string url)
        {
            _url = url;
            timeout = 0;
            proxy = null;
        }



        public int Timeout
        {
            get
            {
                return timeout;
            }

            set
            {
                timeout = value;
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8, encrypts it with DES in CBC mode with PKCS7 padding, and
        /// returns Base64. Padding always rounds up to whole 8-byte blocks, so a 5-byte input
        /// becomes one block and 12 Base64 characters, and an 8-byte input becomes two blocks and
        /// 24 characters.
        /// </summary>
        private string EncryptString(string str)
        {
            byte[] clearText = System.Text.Encoding.UTF8.GetBytes(str);

            MemoryStream ms = new MemoryStream();
            DESCryptoServiceProvider desencrypt = new DESCryptoServiceProvider();
            desencrypt.Key = this._key;
            desencrypt.IV = this._initVector;
            desencrypt.Key = this._key;
            desencrypt.IV = this._initVector;
            desencrypt.Padding = PaddingMode.PKCS7;
            desencrypt.Mode = CipherMode.CBC;

            using(CryptoStream os = new CryptoStream(ms, desencrypt.CreateEncryptor(), CryptoStreamMode.Write))
            {
                os.Write(clearText, 0, clearText.Length);
                // Writes the final padded block to the memory stream; without it the last block
                // would be missing from the buffer read below.
                os.FlushFinalBlock();
                // GetBuffer returns the whole internal array, which can be longer than the data
                // written, so only ms.Length bytes are encoded.
                return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            }
        }
     
        /// <summary>
        /// Reverses EncryptString: Base64 decode, DES-CBC decrypt with the same key, IV and
        /// padding, then read the plaintext as UTF-8. Bad Base64 throws FormatException and bad
        /// padding throws CryptographicException, and SendActivationCommand has no catch clause for
        /// either.
        /// </summary>
        private string DecryptString(string str) {
			byte[] cipherText = Convert.FromBase64String(str);

			DESCryptoServiceProvider desencrypt = new DESCryptoServiceProvider();
			desencrypt.Key = _key;
			desencrypt.IV = _initVector;
			desencrypt.Key = _key;
			desencrypt.IV = _initVector;
			desencrypt.Padding = PaddingMode.PKCS7;
			desencrypt.Mode = CipherMode.CBC;

			MemoryStream ms = new MemoryStream(cipherText);
			CryptoStream code = new CryptoStream(ms, desencrypt.CreateDecryptor(), CryptoStreamMode.Read);
			StreamReader sr = new StreamReader(code, Encoding.UTF8);
            
			return sr.ReadToEnd();
		}

        /// <summary>
        /// Runs one request and reply for any command. The requestId made here is both sent in the
        /// request and compared with the decrypted reply in ProcessResponseOk.
        /// </summary>
        private ActivationData SendActivationCommand(ActivationCommand command, string customerActivationCode, string applicationName, string clientMachineId, string activationCode, string userEmail, Dictionary<string, string> userValues)
        {
            string requestId = Guid.NewGuid().ToString();
            XmlDocument xmlDocument = CreateRequest(command, customerActivationCode, applicationName, clientMachineId, activationCode, userEmail, userValues, requestId);
            StringBuilder strBuilder = EncryptAndWrapRequest(xmlDocument);
            byte[] b = Encoding.UTF8.GetBytes(strBuilder.ToString());

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
            // Zero means no timeout was set, so the HttpWebRequest default is kept.
            if (this.timeout != 0) request.Timeout = this.timeout;
            if (this.proxy != null) request.Proxy = this.proxy;

            request.Method = "POST";

            // The length must be set before GetRequestStream is called, because the whole encoded
            // body is written in one go below.
            request.ContentLength = b.Length;

            request.ContentType = "text/xml";

            try
            {
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(b, 0, (int)b.Length);
                    requestStream.Flush();
                    requestStream.Close();

                    // The response is requested only after the body has been written and the
                    // request stream closed.
                    using (WebResponse response = request.GetResponse())
                    {
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            using (XmlReader xmlReader = XmlReader.Create(responseStream))
                            {
                                return ProcessResponse(command, requestId, xmlReader);

                            }
                        }
                    }
                }
            }
            catch (ActivationException ae)
            {
                throw ae;
            }
            catch (ProtocolViolationException pe)
            {
                throw new ActivationException("Protocol Violation Exception", false, false, pe);
            }
            catch (NotSupportedException pe)
            {
                throw new ActivationException("HTTP not supported on this platform", false, false, pe);
            }
            catch (WebException we)
            {
                // Response is null when no HTTP reply arrived, so the ProtocolError message falls
                // back to "Unknown".
                HttpWebResponse wResponse = we.Response as HttpWebResponse;

                string err = "Unknown error";

                switch (we.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                        err = "Could not locate server.";
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        err = "Could not connect to remote server";
                        break;
                    case WebExceptionStatus.ReceiveFailure:
                        err = "A complete response was not received from the remote server.";
                        break;
                    case WebExceptionStatus.SendFailure:
                        err = "A complete request could not be sent to the remote server.";
                        break;
                    case WebExceptionStatus.PipelineFailure:
                        err = "The request was a piplined request and the connection was closed before the response was received.";
                        break;
                    case WebExceptionStatus.RequestCanceled:
                        err = "The request was canceled or an unknown error occurred.";
                        break;
                    case WebExceptionStatus.ProtocolError:
                        err = "Protocol error: " + (wResponse != null ? wResponse.StatusCode.ToString() : "Unknown");
                        break;
                    case WebExceptionStatus.ConnectionClosed:
                        err = "The connection was prematurely closed.";
                        break;
                    case WebExceptionStatus.TrustFailure:
                        err = "A server certificate could not be validated.";
                        break;
                    case WebExceptionStatus.SecureChannelFailure:
                        err = "An error occurred while establishing a connection using SSL.";
                        break;
                    case WebExceptionStatus.ServerProtocolViolation:
                        err = "The server response was not a valid HTTP response.";
                        break;
                    case WebExceptionStatus.KeepAliveFailure:
                        err = "The connection for a request that specifies the Keep-alive header was closed unexpectedly.";
                        break;
                    case WebExceptionStatus.Pending:
                        err = "An internal asynchronous request is pending.";
                        break;
                    case WebExceptionStatus.Timeout:
                        err = "Request timed out.";
                        break;
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        err = "Could not resolve proxy.";
                        break;
                    // Any other status keeps the "Unknown error" text set above.
                    default:
                        break;
                }
                throw new ActivationException(err, false, true, we);
            }
            catch (XmlException)
            {
                throw new NoResponseOrUnknownResponseFromServer();
            }
        }

        /// <summary>
        /// The member name becomes the request's root element via ToString, so CheckValid sends a
        /// root element named "CheckValid".
        /// </summary>
        private enum ActivationCommand
        {
            Activate,
            Release,
            CheckValid
        }

        /// <summary>
        /// Reads forward node by node to the first ActivationResponse start element, then branches
        /// on its version and result attributes. If the stream ends before such an element is
        /// handled, it throws NoResponseOrUnknownResponseFromServer.
        /// </summary>
        private ActivationData ProcessResponse(ActivationCommand command, string requestId, XmlReader xmlReader)
        {
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "ActivationResponse" && xmlReader.IsStartElement())
                {
                    if (xmlReader.GetAttribute("version").Equals(ACTIVATION_VERSION))
                    {
                        string resultString = xmlReader.GetAttribute("result");
                        if (resultString.Equals("ok"))
                        {
                            return ProcessResponseOk(command, requestId, xmlReader);
                        }
                        else
                        {
                            ProcessResponseFailed(xmlReader);
                        }
                    }
                    else
                    {
                        throw new UnsupportedActivationServerVersion();
                    }
                }
            }
            throw new NoResponseOrUnknownResponseFromServer();
        }

        /// <summary>
        /// Treats the element text as "TypeName:message" and tries to throw that type from the
        /// assembly named Exceptions, first through a parameterless constructor and then through
        /// one taking the message. For example, "X:bad code" looks up type X; if the lookup fails,
        /// a plain Exception("bad code") is thrown.
        /// </summary>
        private static void ProcessResponseFailed(XmlReader xmlReader)
        {
            string error = xmlReader.ReadElementContentAsString();

            /* see if this is one of our custom exceptions */
            int p = error.IndexOf(':');

            // Because p must be above 0, text with no colon or with a leading colon, such as
            // ":oops", takes the else branch and becomes a plain Exception carrying the whole
            // text.
            if (p > 0)
            {
                string type = error.Substring(0, p);

                Type t = Type.GetType(type + ",Exceptions");

                if (t == null)
                {
                    throw new Exception(error.Substring(p + 1));
                }

                System.Reflection.ConstructorInfo constructorInfo1 = t.GetConstructor(new Type[] { });

                if (constructorInfo1 != null)
                {
                    throw (Exception)(constructorInfo1.Invoke(null));
                }

                System.Reflection.ConstructorInfo constructorInfo2 = t.GetConstructor(new Type[] { typeof(string) });

                if (constructorInfo2 != null)
                {
                    throw (Exception)(constructorInfo2.Invoke(new object[] { error.Substring(p + 1) }));
                }
            }
            else
            {
                // Empty text becomes the fixed message "Activation Failed".
                throw new Exception(error != null && error.Length > 0 ? error : "Activation Failed");
            }
        }

        /// <summary>
        /// Reads the element text as Base64, decrypts it and loads it as an XML document. It checks
        /// the requestId, then pulls the activation code, the expiry text, and the UserRights and
        /// settings elements as outer XML. The outer XML keeps the element tags, so callers receive
        /// complete fragments.
        /// </summary>
        private ActivationData ProcessResponseOk(ActivationCommand command, string requestId, XmlReader xmlReader)
        {
            /* get encrypted data */
            string base64 = xmlReader.ReadElementContentAsString();

            if (base64 != null && base64.Length > 0)
            {
                /* decode data */
                XmlDocument xmlResult = new XmlDocument();
                // With no resolver, loading the decrypted document resolves no external
                // references.
                xmlResult.XmlResolver = null;
                xmlResult.LoadXml(this.DecryptString(base64));

                /* check request id */
                if (requestId != xmlResult.DocumentElement.GetAttribute("requestId"))
                {
                    throw new RequestIdMismatch();
                }

                string activationCode = xmlResult.SelectSingleNode("/ActivationResponse/@activation_code").Value;
                string activationValidUntil = xmlResult.SelectSingleNode("/ActivationResponse/@activationValidUntil").Value;
                string userRights = xmlResult.SelectSingleNode("/ActivationResponse/UserRights").OuterXml;
                string settings = xmlResult.SelectSingleNode("/ActivationResponse/settings").OuterXml;


                /* parse date */
                DateTime date = DateTime.Now;
                bool activationValidUntilValid = false;
                if (activationValidUntil != null)
                {
                    try
                    {
                        date = DateTime.ParseExact(activationValidUntil, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        activationValidUntilValid = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                return new ActivationData(activationCode, userRights, settings, date, activationValidUntilValid);
            }
            else if (command == ActivationCommand.Activate || command == ActivationCommand.CheckValid)
            {
               throw new NoResponseOrUnknownResponseFromServer();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The envelope carries the version as an attribute and the encrypted request as text. The
        /// Base64 alphabet has no XML-special characters, so the appended text needs no escaping.
        /// </summary>
        private StringBuilder EncryptAndWrapRequest(XmlDocument xmlDoc)
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("<ActivationRequest version='");
            strBuilder.Append(ACTIVATION_VERSION);
            strBuilder.Append("'>");
            strBuilder.Append(EncryptString(xmlDoc.OuterXml));
            strBuilder.Append("</ActivationRequest>");
            return strBuilder;
        }

        /// <summary>
        /// Builds the plain request: a root element named after the command, with attributes only
        /// for the arguments that are not null, plus requestId. A UserValues child is always
        /// present, even when empty, and each dictionary entry becomes one element, so {"seat":"3"}
        /// gives UserValue name="seat" value="3".
        /// </summary>
        private static XmlDocument CreateRequest(ActivationCommand command, string customerActivationCode, string applicationName, string clientMachineId, string activationCode, string userEmail, Dictionary<string, string> userValues, string requestId)
        {
            XmlDocument xmlDocument = new XmlDocument();

            XmlElement xmlElement1 = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, command.ToString(), null);
            xmlDocument.AppendChild(xmlElement1);

            if (clientMachineId != null) xmlElement1.SetAttribute("clientId", clientMachineId);

            if (customerActivationCode != null) xmlElement1.SetAttribute("customerActivationCode", customerActivationCode);
            if (activationCode != null) xmlElement1.SetAttribute("activationCode", activationCode);
            if (userEmail != null) xmlElement1.SetAttribute("userEmail", userEmail);
            if (applicationName != null) xmlElement1.SetAttribute("applicationName", applicationName);

            xmlDocument.DocumentElement.SetAttribute("requestId", requestId);

            XmlElement xmlElement2 = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "UserValues", null);
            xmlElement1.AppendChild(xmlElement2);

            if (userValues != null)
            {
                foreach (string s in userValues.Keys)
                {
                    XmlElement xmlElement3 = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "UserValue", null);
                    xmlElement3.SetAttribute("name", s);
                    xmlElement3.SetAttribute("value", userValues[s]);
                    xmlElement2.AppendChild(xmlElement3);
                }
            }
            return xmlDocument;
        }

        /// <summary>
        /// All four arguments must be non-empty. The activationCode slot is passed as null, so the
        /// request has no activationCode attribute.
        /// </summary>
        public ActivationData ActivateSoftware(string customerActivationCode, string applicationName, string clientMachineId, string userEmail, Dictionary<string, string> userValues)
        {
            if (customerActivationCode == null || customerActivationCode.Length == 0) throw new MissingParameter("customerActivationCode");
            if (applicationName == null || applicationName.Length == 0) throw new MissingParameter("applicationName");
            if (clientMachineId == null || clientMachineId.Length == 0) throw new MissingParameter("clientMachineId");
            if (userEmail == null || userEmail.Length == 0) throw new MissingParameter("userEmail");
            return SendActivationCommand(ActivationCommand.Activate, customerActivationCode, applicationName, clientMachineId, null, userEmail, userValues);
        }

        /// <summary>
        /// The reply is only checked for errors; any ActivationData it yields is discarded.
        /// </summary>
        public void ReleaseActivationCode(string activationCode, string clientMachineId)
        {
            if (activationCode == null || activationCode.Length == 0) throw new MissingParameter("activationCode");
            if (clientMachineId == null || clientMachineId.Length == 0) throw new MissingParameter("clientMachineId");
            SendActivationCommand(ActivationCommand.Release, null, null, clientMachineId, activationCode, null, null);
        }

        /// <summary>
        /// All three arguments must be non-empty, but the request built below carries only
        /// clientId, activationCode and requestId.
        /// </summary>
        public ActivationData ValidateActivationCode(string customerActivationCode, string activationCode, string clientMachineId)
        {
            if (customerActivationCode == null || customerActivationCode.Length == 0) throw new MissingParameter("customerActivationCode");
            if (activationCode == null || activationCode.Length == 0) throw new MissingParameter("activationCode");
            if (clientMachineId == null || clientMachineId.Length == 0) throw new MissingParameter("clientMachineId");
            return SendActivationCommand(ActivationCommand.CheckValid, null, null, clientMachineId, activationCode, null, null);
        }
    }
}
