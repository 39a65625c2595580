/*
 * Defines the KMLColor palette and writes a flat KML document in which every coordinate becomes a
 * top-level placemark styled by its color, with no folders and no (0, 0) filtering. After writing,
 * it prints to the console how many coordinates carry each of six colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Google.KML;

using System.IO;

using System.Drawing;

namespace Welsaro.Components.KML
{
    /// <summary>
    /// Blue and Aqua have a case only in KMLCustomFile's switch; the color switches in
    /// KMLChannelOutputFile and here leave their StyleUrl unchanged.
    /// </summary>
    public enum KMLColor { Green, Yellow, Red, Orange, Black, Gray, Blue, Aqua }

    public partial class LatLonFile
    {
        const string PLACEMARK_ICON = "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png";
        const float POINT_SCALE = 0.75f;

        private List<KMLCoordinates> _coordinates;
        private string _outputFilePath;

        public void CreateFile(List<KMLCoordinates> coordinates, string outputFilePath)
        {
            // OutputColorCount reads this field, so it can only run after CreateFile has stored
            // the list.
            this._coordinates = coordinates;
            this._outputFilePath = outputFilePath;

            geDocument document = new geDocument();
            document.Name = Path.GetFileNameWithoutExtension(outputFilePath);

            AddBlackDotStyle(document);
            AddGrayDotStyle(document);
            AddOrangeDotStyle(document);
            
            AddGreenPushpinStyle(document);
            AddYellowPushpinStyle(document);
            AddRedPushpinStyle(document);

            foreach (KMLCoordinates coordinate in this._coordinates)
            {
                gePlacemark placemark = coordinate.Placemark;

                switch (coordinate.Color)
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

                // Points at (0, 0) are added too, since IsGPSValid is not checked on this path.
                document.Features.Add(placemark);
            }

            geKML kml = new geKML(document);
            File.WriteAllBytes(_outputFilePath, kml.ToKML());

            // Blue and Aqua are not counted; each printed line reads like "Red Color Count: 12".
            OutputColorCount(KMLColor.Black);
            OutputColorCount(KMLColor.Gray);
            OutputColorCount(KMLColor.Green);
            OutputColorCount(KMLColor.Orange);
            OutputColorCount(KMLColor.Red);
            OutputColorCount(KMLColor.Yellow);
        }

        private void OutputColorCount(KMLColor color)
        {
            // Count walks the whole list once per color, so the six calls make six passes over it.
            int count = this._coordinates.Count(p => p.Color == color);
            Console.WriteLine(string.Format("{0} Color Count: {1}", color, count));
        }

    }
}
