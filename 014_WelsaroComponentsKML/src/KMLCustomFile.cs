/*
 * Writes a KML document from arbitrary folders, styling every point with a shaded-dot style chosen
 * by its KMLColor. Each color maps to a style name given in AddStyles, and the placemark's
 * StyleUrl is that name with a leading '#'. Unlike the channel writer, it returns nothing and
 * always writes the file, even when every folder is empty.
 */
using System.Collections.Generic;

using System.IO;

using Google.KML;
using System.Drawing;

namespace Welsaro.Components.KML
{
    public partial class KMLCustomFile
    {
        public KMLCustomFile(string outputFilePath, List<KMLFolder> folders)
        {
            OutputFilePath = outputFilePath;
            Folders = folders;
        }

        public string OutputFilePath { get; private set; }
        public List<KMLFolder> Folders { get; private set; }

        public void CreateKMLFile()
        {
            geDocument document = new geDocument();
            document.Name = Path.GetFileNameWithoutExtension(OutputFilePath);

            AddStyles(document);

            foreach(KMLFolder folder in Folders)
            {
                // A folder is skipped only when it has no points at all; one holding only (0, 0)
                // points is still added, as an empty folder, because GetGeFolder drops invalid
                // coordinates.
                if (folder.Points.Count > 0)
                {
                    // Only the folder's own Points are styled here; points in the Downlink or
                    // Uplink sub-folders of a channel or audio-quality folder are not reached.
                    foreach (KMLCoordinates coordinate in folder.Points)
                    {
                        var placemark = coordinate.Placemark;
                        // The switch covers all eight named KMLColor values, so the "#green"
                        // default applies only to a numeric value outside the enum.
                        string color = "#green";
                        switch (coordinate.Color)
                        {
                            case KMLColor.Aqua:
                                color = "#aqua";
                                break;
                            case KMLColor.Black:
                                color = "#black";
                                break;
                            case KMLColor.Blue:
                                color = "#blue";
                                break;
                            case KMLColor.Gray:
                                color = "#gray";
                                break;
                            case KMLColor.Green:
                                color = "#green";
                                break;
                            case KMLColor.Orange:
                                color = "#orange";
                                break;
                            case KMLColor.Red:
                                color = "#red";
                                break;
                            case KMLColor.Yellow:
                                color = "#yellow";
                                break;
                        }

                        placemark.StyleUrl = color;
                    }

                    document.Features.Add(folder.GetGeFolder());
                }
            }

            geKML kml = new geKML(document);
            File.WriteAllBytes(OutputFilePath, kml.ToKML());
        }
        
        private void AddStyles(geDocument doc)
        {
            // The first argument of each call matches a StyleUrl from the switch without its '#',
            // e.g. "blue" for "#blue"; all eight calls use the same icon and scale 0.5 and differ
            // only in name and color.
            AddStyleToDoc(doc, "green", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Green);
            AddStyleToDoc(doc, "yellow", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Yellow);
            AddStyleToDoc(doc, "red", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Red);
            AddStyleToDoc(doc, "blue", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Blue);
            AddStyleToDoc(doc, "aqua", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Aqua);
            AddStyleToDoc(doc, "black", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Black);
            AddStyleToDoc(doc, "gray", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Gray);
            AddStyleToDoc(doc, "orange", "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png", 0.5f, Color.Orange);
        }
    }
}
