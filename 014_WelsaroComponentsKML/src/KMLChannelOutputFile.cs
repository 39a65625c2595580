/*
 * Builds one KML document from a list of channel folders, styles every point by its KMLColor,
 * writes the document to OutputFilePath and reports the outcome in a KMLStatus rather than
 * throwing on empty input. Folders with no point off (0, 0) are skipped, and the file is written
 * only if at least one folder is left, so an all-empty input leaves any existing file untouched.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

using Google.KML;

namespace Welsaro.Components.KML
{
    public partial class KMLChannelOutputFile
    {
        public KMLChannelOutputFile(string outputFilePath, List<KMLFolder> channelFolders)
        {
            OutputFilePath = outputFilePath;
            ChannelFolders = channelFolders;
        }

        public string OutputFilePath { get; private set; }
        public List<KMLFolder> ChannelFolders { get; private set; }

        public KMLStatus CreateKMLFile()
        {
            KMLStatus status = new KMLStatus();

            geDocument document = new geDocument();
            // The document's display name is the output file name without its extension, e.g.
            // "route" for a path ending in route.kml.
            document.Name = Path.GetFileNameWithoutExtension(OutputFilePath);

            AddBlackDotStyle(document);
            AddGrayDotStyle(document);
            AddOrangeDotStyle(document);
            
            AddGreenPushpinStyle(document);
            AddYellowPushpinStyle(document);
            AddRedPushpinStyle(document);

            int channelCount = ChannelFolders.Count;
            int emptyChannelCount = 0;
            var channelFolders = ChannelFolders;
            foreach (KMLFolder channelFolder in channelFolders)
            {
                // ContainsValidPoints and GetPoints are virtual, so a KMLAudioQualityFolder
                // answers here for its Downlink and Uplink sub-folders.
                if (!channelFolder.ContainsValidPoints())
                {
                    emptyChannelCount += 1;
                    continue;
                }

                // Assign styles to points
                var points = channelFolder.GetPoints();
                foreach (KMLCoordinates point in points)
                {
                    // Placemark is created once per coordinate and cached, so the StyleUrl set
                    // here is on the same object that GetGeFolder adds below.
                    gePlacemark placemark = point.Placemark;

                    // Blue and Aqua have no case, so their placemarks keep whatever StyleUrl they
                    // already had.
                    switch(point.Color)
                    {
                        case KMLColor.Green:
                            placemark.StyleUrl = "#green-pushpin";
                            break;
                        case KMLColor.Yellow:
                            placemark.StyleUrl = "#yellow-pushpin";
                            break;
                        case KMLColor.Red:
                            placemark.StyleUrl = "#red-pushpin";
                            break;
                        case KMLColor.Black:
                            placemark.StyleUrl = "#black-pushpin";
                            break;
                        case KMLColor.Gray:
                            placemark.StyleUrl = "#gray-pushpin";
                            break;
                        case KMLColor.Orange:
                            placemark.StyleUrl = "#orange-pushpin";
                            break;
                    }
                }

                document.Features.Add(channelFolder.GetGeFolder());
            }

            // Example: three folders of which two are empty gives 2 < 3, and the file is written;
            // an empty ChannelFolders list gives 0 < 0, so failure is reported.
            if(emptyChannelCount < channelCount)
            {
                geKML kml = new geKML(document);
                File.WriteAllBytes(OutputFilePath, kml.ToKML());

                status.Success = true;
                status.Message = "Successfully created KML output file.";
            }
            else
            {
                // No channels were valid and the KML document would contain no available points.
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("Cannot create empty KML file.");
                builder.AppendLine("Please ensure there are valid GPS points");
                builder.AppendLine("contained in the input files.");

                status.Success = false;
                status.Message = builder.ToString();
            }

            return status;
        }
    }
}
