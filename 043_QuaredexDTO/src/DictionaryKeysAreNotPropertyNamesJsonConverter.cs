using Newtonsoft.Json;
using System;
using System.Collections;
using System.Globalization;

namespace Quaredex.DTO
{
  /// <summary>
  /// Custom converter used to force serialization of dictionary keys as actual values. Otherwise, they are 
  /// serialized by casting to string which causes any non-string type to be coerced into a string value creating issues 
  /// when used with API tools such as: Swagger
  /// </summary>
  public class DictionaryKeysAreNotPropertyNamesJsonConverter : JsonConverter
  {
    /// <summary>
    /// Claims every non-generic IDictionary, including Dictionary&lt;string, string&gt;; it is
    /// applied per property through the JsonConverter attribute.
    /// </summary>
    public override bool CanConvert(Type objectType)
    {
      return typeof(IDictionary).IsAssignableFrom(objectType);
    }

    /// <summary>
    /// Reading is left to the default deserializer, so ReadJson is never called by the serializer.
    /// </summary>
    public override bool CanRead
    {
      get { return false; }
    }

    /// <summary>
    /// Unreachable while CanRead returns false; throws if invoked directly.
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      throw new InvalidOperationException();     // Use default serialization.
    }

    /// <summary>
    /// Writes each entry as a JSON property whose name is the key formatted with invariant culture,
    /// so a key of 1.5 is always written "1.5", never "1,5". Values go through the serializer with
    /// its usual settings.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      IDictionary dict = (IDictionary)value;

      writer.WriteStartObject();
      // Entries are written in the dictionary's own enumeration order; a null key throws before
      // reaching here, as IDictionary forbids it.
      foreach (System.Collections.DictionaryEntry e in dict)
      {
        // Force the string to be serialized using its underlying invariant type
        string str = Convert.ToString(e.Key, CultureInfo.InvariantCulture);
        writer.WritePropertyName(str);
        serializer.Serialize(writer, e.Value);
      }
      writer.WriteEndObject();
    }
  }
}
