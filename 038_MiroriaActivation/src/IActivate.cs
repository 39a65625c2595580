/*
 * Declares the two server operations ClientActivation relies on: activating a product for a
 * customer and revalidating an existing secure code.
 */
using System.Collections.Generic;
using com.veldelix.Activation;

namespace Miroria.Activation
{
    public interface IActivate
    {
        ActivationData Activate(string customerCode, string product, string id, string email, Dictionary<string, string> activationValues);

        ActivationData Validate(string customerCode, string secureCode, string id);
    }
}
