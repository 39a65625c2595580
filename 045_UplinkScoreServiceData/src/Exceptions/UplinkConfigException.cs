/*
 * Message-only exception type that adds no state beyond Exception.
 */
using System;

namespace UplinkScoreService.Data.Exceptions
{
    public class UplinkConfigException : Exception
    {
        public UplinkConfigException(string message)
            : base(message)
        {
        }
    }
}
