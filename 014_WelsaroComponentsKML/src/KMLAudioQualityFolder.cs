/*
 * Holds points in Downlink and Uplink sub-folders under one named folder and routes the validity
 * check and point gathering to them, so a writer that styles GetPoints() and then calls
 * GetGeFolder() reaches the nested placemarks.
 */
using System.Collections.Generic;
using Google.KML;

namespace Welsaro.Components.KML
{
    public class KMLAudioQualityFolder : KMLFolder
    {
        public KMLAudioQualityFolder(string folderName) : base(folderName)
        {
            DownlinkFolder = new KMLFolder("Downlink");
            UplinkFolder = new KMLFolder("Uplink");
        }

        public KMLFolder DownlinkFolder { get; private set; }
        public KMLFolder UplinkFolder { get; private set; }

        internal override bool ContainsValidPoints()
        {
            // True when either sub-folder has a point off (0, 0); this folder's own Points are not
            // consulted.
            return DownlinkFolder.ContainsValidPoints()
                || UplinkFolder.ContainsValidPoints();
        }

        internal override List<KMLCoordinates> GetPoints()
        {
            List<KMLCoordinates> points = new List<KMLCoordinates>();
            
            points.AddRange(DownlinkFolder.Points);
            points.AddRange(UplinkFolder.Points);
            
            return points;
        }

        internal override geFolder GetGeFolder()
        {
            geFolder folder = base.GetGeFolder();

            // Sub-folders follow this folder's own placemarks and are nested whenever they hold
            // any point, even if all of them are at (0, 0).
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
