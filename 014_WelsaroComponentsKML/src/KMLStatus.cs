/*
 * Outcome of a KML write, whose fields only this assembly can set.
 */
namespace Welsaro.Components.KML
{
    public class KMLStatus
    {
        public KMLStatus()
        {

        }

        public bool Success { get; internal set; }
        public string Message { get; internal set; }
    }
}
