// Shared by the SOAP stand-ins in stubs/ (not a stand-in itself): reads the operation from a SOAP 1.1
// request and writes the answer as "<operation>Response" holding "<operation>Result", the way WCF's
// basicHttpBinding clients expect it.
using System;
using System.Net;
using System.Runtime.Serialization;
using System.Xml;

namespace Stubs
{
    public abstract class SoapStandIn : StandInListener
    {
        protected const string Tempuri = "http://tempuri.org/";
        protected const string SoapEnvelope = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// Answers the operation of the request body; resultType null answers no result. An
        /// operation the stand-in doesn't serve, or any failure, answers 500.
        /// </summary>
        protected abstract object Answer(XmlNode call, XmlNamespaceManager ns, out Type resultType);

        protected override void Handle(HttpListenerContext context)
        {
            try
            {
                var request = new XmlDocument();
                request.Load(context.Request.InputStream);
                var ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("t", Tempuri);
                ns.AddNamespace("s", SoapEnvelope);
                var call = request.SelectSingleNode("/s:Envelope/s:Body/*", ns);
                Type resultType;
                var result = Answer(call, ns, out resultType);

                context.Response.ContentType = "text/xml; charset=utf-8";
                using (XmlWriter w = XmlWriter.Create(context.Response.OutputStream))
                {
                    w.WriteStartElement("s", "Envelope", SoapEnvelope);
                    w.WriteStartElement("s", "Body", SoapEnvelope);
                    w.WriteStartElement(call.LocalName + "Response", Tempuri);
                    if (resultType != null)
                        new DataContractSerializer(resultType, call.LocalName + "Result", Tempuri).WriteObject(w, result);
                    w.WriteEndElement();
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
            }
            catch (Exception)
            {
                context.Response.StatusCode = 500;
            }
        }
    }
}
