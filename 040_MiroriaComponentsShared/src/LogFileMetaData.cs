/*
 * Holds one name and value pair for log file headers and renders it as a quoted assignment.
 */
namespace Miroria.Components.Shared
{
  public class LogFileMetaData
  {
    public string MetaDataName;
    public string MetaDataValue;

    public LogFileMetaData(string metaDataName, string metaDataValue)
    {
      MetaDataName = metaDataName;
      MetaDataValue = metaDataValue;
    }

    public override string ToString()
    {
      // For name Device and value Nomad this gives Device="Nomad"; quotes inside the value are not
      // escaped.
      return string.Format("{0}=\"{1}\"", MetaDataName, MetaDataValue);
    }
  }
}
