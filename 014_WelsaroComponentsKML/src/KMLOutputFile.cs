/*
 * Writes a KML document for channel folders, coloring each Downlink and Uplink point by comparing
 * its Value against two thresholds instead of using its KMLColor. Green, yellow and red pushpin
 * styles are added first, then the points are styled, and each channel with any points is nested
 * into the document before the file is written.
 */
using System.Collections.Generic;

using System.IO;

using Google.KML;

namespace Welsaro.Components.KML
{
    public partial class KMLOutputFile
    {
        public KMLOutputFile(
            string outputFilePath,
            List<KMLChannelFolder> channelFolders,
            float greenValue,
            float yellowValue)
        {
            OutputFilePath = outputFilePath;
            ChannelFolders = channelFolders;
            GreenValue = greenValue;
            YellowValue = yellowValue;
        }

        public string OutputFilePath { get; private set; }
        public float GreenValue { get; private set; }
        public float YellowValue { get; private set; }
        public List<KMLChannelFolder> ChannelFolders { get; private set; }
        
        public void CreateKMLFile()
        {
            geDocument document = new geDocument();
            document.Name = Path.GetFileNameWithoutExtension(OutputFilePath);

            AddGreenPushpinStyle(document);
            AddYellowPushpinStyle(document);
            AddRedPushpinStyle(document);

            foreach (KMLChannelFolder channelFolder in ChannelFolders)
            {
                // The test counts all points, valid or not, so a channel whose points all sit at
                // (0, 0) still yields a folder with no placemarks; the file is written even if no
                // channel qualifies.
                if (
                    channelFolder.DownlinkFolder.Points.Count > 0 || 
                    channelFolder.UplinkFolder.Points.Count > 0)
                {
                    foreach (KMLCoordinates downlinkCoordinate in channelFolder.DownlinkFolder.Points)
                    {
                        gePlacemark placemark = downlinkCoordinate.Placemark;

                        // Thresholds are checked from the top: with GreenValue 80 and YellowValue
                        // 50, a Value of 85 is green, 50 is yellow and 49.9 is red; if YellowValue
                        // exceeds GreenValue, no point can turn yellow.
                        if (downlinkCoordinate.Value >= GreenValue)
                        {
                            placemark.StyleUrl = "#green-pushpin";
                        }
                        else if (downlinkCoordinate.Value >= YellowValue)
                        {
                            placemark.StyleUrl = "#yellow-pushpin";
                        }
                        else
                        {
                            placemark.StyleUrl = "#red-pushpin";
                        }
                    }

                    // Uplink points use the same thresholds as downlink ones.
                    foreach (KMLCoordinates uplinkCoordinate in channelFolder.UplinkFolder.Points)
                    {
                        gePlacemark placemark = uplinkCoordinate.Placemark;

                        if (uplinkCoordinate.Value >= GreenValue)
                        {
                            placemark.StyleUrl = "#green-pushpin";
                        }
                        else if (uplinkCoordinate.Value >= YellowValue)
                        {
                            placemark.StyleUrl = "#yellow-pushpin";
                        }
                        else
                        {
                            placemark.StyleUrl = "#red-pushpin";
                        }
                    }

                    // The styles assigned above sit on the cached placemarks that GetGeFolder
                    // adds, and the coordinates' own Color plays no part here.
                    document.Features.Add(channelFolder.GetGeFolder());
                }
            }

            geKML kml = new geKML(document);
            File.WriteAllBytes(OutputFilePath, kml.ToKML());
        }
    }
}
