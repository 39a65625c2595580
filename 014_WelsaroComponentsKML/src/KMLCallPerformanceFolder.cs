/*
 * A named folder that adds nothing to KMLFolder; its GetGeFolder returns the base result
 * unchanged.
 */
using Google.KML;

namespace Welsaro.Components.KML
{
    public class KMLCallPerformanceFolder : KMLFolder
    {
        public KMLCallPerformanceFolder(string folderName)
            : base(folderName)
        {

        }

        internal override geFolder GetGeFolder()
        {
            return base.GetGeFolder();
        }
    }
}
