using System.Drawing;

using Google.KML;

namespace Welsaro.Components.KML
{
    /// <summary>
    /// The styles the KML writers put into their documents before any placemark refers to them.
    /// Placemarks refer to a style as "#" + its id.
    /// </summary>
    public abstract class KMLStyles
    {
        const string PUSHPIN_ICON = "http://maps.google.com/mapfiles/kml/pushpin/ylw-pushpin.png";
        const string DOT_ICON = "http://maps.google.com/mapfiles/kml/shapes/shaded_dot.png";

        protected void AddGreenPushpinStyle(geDocument doc)
        {
            AddStyleToDoc(doc, "green-pushpin", PUSHPIN_ICON, 1.0f, Color.Lime);
        }

        protected void AddYellowPushpinStyle(geDocument doc)
        {
            AddStyleToDoc(doc, "yellow-pushpin", PUSHPIN_ICON, 1.0f, Color.Yellow);
        }

        protected void AddRedPushpinStyle(geDocument doc)
        {
            AddStyleToDoc(doc, "red-pushpin", PUSHPIN_ICON, 1.0f, Color.Red);
        }

        protected void AddBlackDotStyle(geDocument doc)
        {
            AddStyleToDoc(doc, "black-pushpin", DOT_ICON, 0.75f, Color.Black);
        }

        protected void AddGrayDotStyle(geDocument doc)
        {
            AddStyleToDoc(doc, "gray-pushpin", DOT_ICON, 0.75f, Color.Gray);
        }

        protected void AddOrangeDotStyle(geDocument doc)
        {
            AddStyleToDoc(doc, "orange-pushpin", DOT_ICON, 0.75f, Color.Orange);
        }

        protected void AddStyleToDoc(geDocument doc, string id, string iconUrl, float scale, Color color)
        {
            geStyle style = new geStyle(id);
            style.IconStyle = new geIconStyle
            {
                Icon = new geIcon(iconUrl),
                Scale = scale,
                Color = new geColor(color)
            };
            doc.StyleSelectors.Add(style);
        }
    }

    public partial class KMLOutputFile : KMLStyles { }

    public partial class KMLChannelOutputFile : KMLStyles { }

    public partial class KMLCustomFile : KMLStyles { }

    public partial class LatLonFile : KMLStyles { }
}
