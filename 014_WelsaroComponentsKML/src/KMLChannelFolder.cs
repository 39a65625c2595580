/*
 * Holds a channel's points in Downlink and Uplink sub-folders and nests each non-empty one under
 * the channel's folder when building the KML element.
 */
using Google.KML;

namespace Welsaro.Components.KML
{
    public class KMLChannelFolder : KMLFolder
    {
        public KMLChannelFolder(string folderName) : base(folderName)
        {
            DownlinkFolder = new KMLFolder("Downlink");
            UplinkFolder = new KMLFolder("Uplink");
        }

        public KMLFolder DownlinkFolder { get; private set; }
        public KMLFolder UplinkFolder { get; private set; }

        internal override geFolder GetGeFolder()
        {
            geFolder folder = base.GetGeFolder();

            // Only Points.Count is tested, so a sub-folder whose points all sit at (0, 0) is still
            // nested, with no placemarks in it.
            if (this.DownlinkFolder.Points.Count > 0)
            {
                folder.Features.Add(this.DownlinkFolder.GetGeFolder());
            }
            if (this.UplinkFolder.Points.Count > 0)
            {
                folder.Features.Add(this.UplinkFolder.GetGeFolder());
            }

            return folder;
        }
    }
}
