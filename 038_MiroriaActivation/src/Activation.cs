/*
 * Adapts the IActivate contract to the ActivationServer client, building a fresh server client
 * from the stored address string for each activate or validate call.
 */
using System.Collections.Generic;
using com.veldelix.Activation;

namespace Miroria.Activation
{
    internal class Activation : IActivate
    {
        private readonly string _activationServerUrl;

        public Activation(System.Uri activationServerUrl)
        {
            // Converted once here; a null Uri throws at construction, so callers resolve the
            // address first.
            _activationServerUrl = activationServerUrl.ToString();
        }

        public ActivationData Activate(string customerCode, string product, string id, string email, Dictionary<string, string> activationValues)
        {
            return new ActivationServer(_activationServerUrl).ActivateSoftware(customerCode, product, id, email, activationValues);
        }

        public ActivationData Validate(string customerCode, string secureCode, string id)
        {
            return new ActivationServer(_activationServerUrl).ValidateActivationCode(customerCode, secureCode, id);
        }
    }
}
