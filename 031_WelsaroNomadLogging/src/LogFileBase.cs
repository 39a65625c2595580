/*
 * Common base for log file types, carrying only the file's path.
 */
namespace Welsaro.Nomad.Logging
{
    public class LogFileBase
    {
        public string LogFilePath { get; set; }
    }
}
