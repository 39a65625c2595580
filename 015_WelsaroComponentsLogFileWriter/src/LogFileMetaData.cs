/*
 * Pairs one name with one value and renders them as name="value", the form each metadata line of
 * the log file takes.
 */
namespace Welsaro.Components.LogFileWriter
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
            return string.Format("{0}=\"{1}\"", MetaDataName, MetaDataValue);
        }
    }
}
