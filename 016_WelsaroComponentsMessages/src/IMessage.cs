/*
 * The contract every message meets: a header, a type name, text and object-list forms, and a copy.
 */
using System.Collections.Generic;
namespace Welsaro.Components.Messages
{
    public interface IMessage
    {
        MessageHeader Header { get; }
        string TypeName { get; }

        string GetString(bool includeHeader);
        List<object> GetObjectList(bool includeHeader);

        IMessage Clone();
    }
}
