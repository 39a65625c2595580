/*
 * Answer-side network access. Direction has no setter and always reads Answer on this type. It
 * also holds an answer type, an optional device to answer and a phone number.
 */
using System;

namespace Quaredex.DTO.Probe
{
    public class NomadAnswer : NomadNetworkAccess
    {
        public new NetworkAccessDirection Direction { get { return NetworkAccessDirection.Answer; } }

        public AnswerType AnswerType { get; set; }

        public Guid? DeviceToAnswer { get; set; }

        public string PhoneNumber { get; set; }
    }
}
