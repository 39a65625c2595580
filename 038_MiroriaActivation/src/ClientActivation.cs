/*
 * Picks an activation server from an optional [dev] or [qa] marker in the customer code, strips
 * that marker, and then either activates the desktop product or revalidates a secure code through
 * IActivate. Activate fills the caller's value dictionary with the stripped code, host name and
 * auto-registration flag. It sends that dictionary with the shared FingerPrint and hands the
 * returned secure code back through its ref parameter. It also copies a datumbase setting out of
 * the returned settings XML. ValidateActivation writes the server's code back into its ref
 * parameter. FingerPrint should be set before either call, since both send it as the machine id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System;
using com.veldelix.Activation;
using com.veldelix.activation.exceptions;

namespace Miroria.Activation
{
    public static class ClientActivation
    {
        private const string DevPrefix = "[dev]";
        private const string QaPrefix = "[qa]";

        /// <summary>
        /// Both markers are escaped because square brackets are regex metacharacters; matching
        /// ignores case, and the single capture group holds the marker exactly as written in the
        /// input.
        /// </summary>
        private static readonly Regex PrefixMatcher = new Regex(string.Format("({0}|{1})", Regex.Escape(DevPrefix), Regex.Escape(QaPrefix)), RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // Activation server by customer-code prefix; a setting or test may point an entry at another server.
        public static readonly Dictionary<string, Uri> PrefixServerMap = new Dictionary<string, Uri>
                                                                              {
                                                                                  {
                                                                                      string.Empty,
                                                                                      new Uri(
                                                                                      "http://activation.example/Activation/ActivationServer.ashx")
                                                                                  },
                                                                                  {
                                                                                      DevPrefix,
                                                                                      new Uri(
                                                                                      "http://dev.example/ActivationServer/ActivationServer.ashx")
                                                                                  },
                                                                                  {
                                                                                      QaPrefix,
                                                                                      new Uri(
                                                                                      "http://qa.example/ActivationServer/ActivationServer.ashx")
                                                                                  }
                                                                              };
        private static readonly TimeSpan GracePeriod = TimeSpan.FromDays(-5);

        // Keep track of the computer fingerprint.
        public static string FingerPrint;

        private static bool Valid
        {
            get
            {
                DateTime? validUntil = null;
                if (!validUntil.HasValue) return false;
                TimeSpan? timeRemaining = validUntil - DateTime.Now;
                return (timeRemaining.HasValue ? timeRemaining.GetValueOrDefault() > TimeSpan.FromDays(0) : false)
                    && (timeRemaining.HasValue ? timeRemaining.GetValueOrDefault() >= GracePeriod : false);
            }
        }

        /// <summary>
        /// Revalidates secureCode against the server chosen by the marker in customerCode, sending
        /// the code without its marker; with an empty customerCode no server is found, the loop
        /// never runs and false is returned.
        /// </summary>
        public static bool ValidateActivation(string customerCode, ref string secureCode)
        {
            Uri activationServerAddress = GetServerAddress(customerCode);
            bool valid = false;

            // Retries the same address until a call succeeds: WebException and other
            // non-activation failures are swallowed and the loop runs again, while an
            // ActivationException always leaves the method.
            while (!valid && activationServerAddress != null)
            {
                try
                {
                    IActivate proxy = new Activation(activationServerAddress);
                    string validationCode = RemovePrefixes(customerCode);
                    ActivationData serverData = proxy.Validate(validationCode, secureCode, FingerPrint);

                    // NOTE: The client may or may not have been required to change it due to upgrade.
                    secureCode = serverData.ActivationCode;
                    valid = true;
                }
                catch (ActivationException ex)
                {
                    // secureCode is cleared only when the inner exception is a WebException or
                    // InvalidOperationException and Valid is false; being a ref parameter, that
                    // change reaches the caller even though the exception is rethrown below.
                    if (ex.InnerException is WebException || ex.InnerException is InvalidOperationException)
                    {
                        valid = Valid;
                        if (!valid)
                        {
                            secureCode = null;
                        }
                    }

                    string.Format(
                        "Activate(): {0}{1}",
                        ex.Message,
                        ex.InnerException != null ? string.Format("  InnerException: {0}", ex.InnerException.Message) : string.Empty);

                    throw;
                }
                catch (WebException ex)
                {
                    string.Format(
                        "Activate(): {0}{1}",
                        ex.Message,
                        ex.InnerException != null ? string.Format("  InnerException: {0}", ex.InnerException.Message) : string.Empty);
                }
                catch (Exception ex)
                {
                    string.Format(
                        "Activate(): {0}{1}",
                        ex.Message,
                        ex.InnerException != null ? string.Format("  InnerException: {0}", ex.InnerException.Message) : string.Empty);
                }
            }
            return valid;
        }
        /// <summary>
        /// Returns false without calling the server when no server matches customerCode or the
        /// Email value is missing or empty. License-exhaustion and other activation errors are
        /// rethrown; any other exception, such as the NullReferenceException from a null
        /// activationValues, ends in false.
        /// </summary>
        public static bool Activate(string customerCode, ref Dictionary<string, string> activationValues, bool autoActivation, bool onDemand, ref string secureCode)
        {
            try
            {
                if (Valid)
                {
                    return ValidateActivation(customerCode, ref secureCode);
                }

                string hostName = Dns.GetHostName();
                string validationCode = RemovePrefixes(customerCode);
                Uri activationServerAddress = GetServerAddress(customerCode);
                if (activationServerAddress == null) return false;

                IActivate proxy = new Activation(activationServerAddress);
                string email;
                activationValues.TryGetValue("Email", out email);
                if (string.IsNullOrEmpty(email)) return false;
                // Each of the three keys is overwritten when present and added when not, so stale
                // caller values never reach the server; the dictionary is the caller's own, so
                // these entries remain after the call, and autoReg holds "True" or "False".
                if (!activationValues.ContainsKey("CustomerActivationCode"))
                {
                    activationValues.Add("CustomerActivationCode", validationCode);
                }
                else
                {
                    activationValues["CustomerActivationCode"] = validationCode;
                }
                if (!activationValues.ContainsKey("hostName"))
                {
                    activationValues.Add("hostName", hostName);
                }
                else
                {
                    activationValues["hostName"] = hostName;
                }
                if (!activationValues.ContainsKey("autoReg"))
                {
                    activationValues.Add("autoReg", autoActivation.ToString());
                }
                else
                {
                    activationValues["autoReg"] = autoActivation.ToString();
                }
                
                //
                // "MDL" represents the sentinel desktop application.
                //
                ActivationData data = proxy.Activate(validationCode, "MDL", FingerPrint, email, activationValues);

                // Assigned before the settings are parsed, so if parsing throws, the caller keeps
                // the new code while the method returns false through the general catch.
                secureCode = data.ActivationCode;

                Dictionary<string, object> settings = ParseSettingsXml(data.SettingsXml);     
     
                // Only datumbase is copied back; ParseSettingsXml returns strings boxed as object,
                // so the cast holds.
                if (settings.ContainsKey("datumbase"))
                {
                    activationValues["datumbase"] = (string)settings["datumbase"];
                }
                
                return true;
            }
            catch (NoMoreLicensesException ex)
            {
                string.Format(
                    "Activate(): {0}{1}",
                    ex.Message,
                    ex.InnerException != null ? string.Format("  InnerException: {0}", ex.InnerException.Message) : string.Empty);

                throw;
            }
            catch (ActivationException ex)
            {
                string.Format(
                    "Activate(): {0}{1}",
                    ex.Message,
                    ex.InnerException != null ? string.Format("  InnerException: {0}", ex.InnerException.Message) : string.Empty);

                throw;
            }
            catch (Exception ex)
            {
                string.Format(
                    "Activate(): {0}{1}",
                    ex.Message,
                    ex.InnerException != null ? string.Format("  InnerException: {0}", ex.InnerException.Message) : string.Empty);
            }
            return false;
        }

        /// <summary>
        /// Expects a root named settings wrapping settings elements whose setting children carry
        /// name and default_value attributes, e.g. &lt;settings&gt;&lt;settings&gt;&lt;setting
        /// name="datumbase" default_value="x"/&gt;&lt;/settings&gt;&lt;/settings&gt; gives
        /// {datumbase: "x"}. A root with another name yields an empty dictionary; a repeated name
        /// or missing attribute throws.
        /// </summary>
        public static Dictionary<string, object> ParseSettingsXml(string xml)
        {
            return (from element in XDocument.Parse(xml).Elements()
                    where element.Name == "settings"
                    select element).Elements()
                   .Where(element => element.Name == "settings")
                   .SelectMany(element => element.Nodes())
                   .OfType<XElement>()
                   .Where(element => element.Name == "setting")
                   .ToDictionary(element => element.Attribute("name").Value,
                                 element => (object)element.Attribute("default_value").Value);
        }

        /// <summary>
        /// Removes every [dev] or [qa] marker in any case and at any position, e.g. "[DEV]AB12"
        /// becomes "AB12"; null and empty input come back unchanged.
        /// </summary>
        public static string RemovePrefixes(string customerCode)
        {
            if (!string.IsNullOrEmpty(customerCode))
            { 
                return PrefixMatcher.Replace(customerCode, string.Empty);
            }
            return customerCode;
        }

        /// <summary>
        /// Uses the first marker found anywhere in the code as the map key, or the empty key when
        /// there is none, so "AB12" maps to the production entry; null or empty input gives null.
        /// </summary>
        public static Uri GetServerAddress(string activationCode)
        {
            if (string.IsNullOrEmpty(activationCode))
            {
                return null;
            }

            string prefix = String.Empty;
            Match match = PrefixMatcher.Match(activationCode);
            if (match.Success)
            {
                prefix = match.Groups[1].Value;
            }

            Uri activationServerAddress;
            // The map uses the default case-sensitive comparer, so a marker written as "[DEV]"
            // matches the regex but finds no entry, and null is returned.
            if (PrefixServerMap.TryGetValue(prefix, out activationServerAddress))
                return activationServerAddress;

            return null;
        }
    }
}
