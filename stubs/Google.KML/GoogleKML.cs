// Stand-in for the third-party Google.KML library (not served by any registry): the object model that
// 014 Welsaro.Components.KML builds, written out as KML 2.2 for real.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Google.KML
{
    public abstract class geObject
    {
        internal abstract void Write(XmlWriter w);
    }

    public abstract class geFeature : geObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string StyleUrl { get; set; }

        internal void WriteCommon(XmlWriter w)
        {
            if (Name != null) w.WriteElementString("name", Name);
            if (Description != null) w.WriteElementString("description", Description);
            if (StyleUrl != null) w.WriteElementString("styleUrl", StyleUrl);
        }
    }

    public abstract class geContainer : geFeature
    {
        public List<geFeature> Features { get; } = new List<geFeature>();
        public List<geStyle> StyleSelectors { get; } = new List<geStyle>();

        internal void WriteContainer(XmlWriter w, string element)
        {
            w.WriteStartElement(element);
            WriteCommon(w);
            foreach (geStyle style in StyleSelectors) style.Write(w);
            foreach (geFeature feature in Features) feature.Write(w);
            w.WriteEndElement();
        }
    }

    public class geDocument : geContainer
    {
        internal override void Write(XmlWriter w) { WriteContainer(w, "Document"); }
    }

    public class geFolder : geContainer
    {
        internal override void Write(XmlWriter w) { WriteContainer(w, "Folder"); }
    }

    public class gePlacemark : geFeature
    {
        public geGeometry Geometry { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Placemark");
            WriteCommon(w);
            if (Geometry != null) Geometry.Write(w);
            w.WriteEndElement();
        }
    }

    public abstract class geGeometry : geObject { }

    public class gePoint : geGeometry
    {
        public gePoint(geCoordinates coordinates) { Coordinates = coordinates; }

        public geCoordinates Coordinates { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Point");
            w.WriteElementString("coordinates", Coordinates.ToString());
            w.WriteEndElement();
        }
    }

    public class geAngle90
    {
        public geAngle90(double value) { Value = value; }
        public double Value { get; }
    }

    public class geAngle180
    {
        public geAngle180(double value) { Value = value; }
        public double Value { get; }
    }

    public class geCoordinates
    {
        public geCoordinates(geAngle90 latitude, geAngle180 longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public geAngle90 Latitude { get; }
        public geAngle180 Longitude { get; }

        // KML writes longitude first.
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},0", Longitude.Value, Latitude.Value);
        }
    }

    public class geStyle : geObject
    {
        public geStyle(string id) { Id = id; }

        public string Id { get; }
        public geIconStyle IconStyle { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Style");
            w.WriteAttributeString("id", Id);
            if (IconStyle != null) IconStyle.Write(w);
            w.WriteEndElement();
        }
    }

    public class geIconStyle : geObject
    {
        public geIcon Icon { get; set; }
        public float Scale { get; set; } = 1f;
        public geColor Color { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("IconStyle");
            if (Color != null) w.WriteElementString("color", Color.ToString());
            w.WriteElementString("scale", Scale.ToString(CultureInfo.InvariantCulture));
            if (Icon != null)
            {
                w.WriteStartElement("Icon");
                w.WriteElementString("href", Icon.Href);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }

    public class geIcon
    {
        public geIcon(string href) { Href = href; }
        public string Href { get; }
    }

    /// <summary>KML colour: aabbggrr in hex.</summary>
    public class geColor
    {
        public geColor(Color color) { SysColor = color; }
        public Color SysColor { get; }

        public override string ToString()
        {
            return string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", SysColor.A, SysColor.B, SysColor.G, SysColor.R);
        }
    }

    public class geKML
    {
        private readonly geDocument _document;

        public geKML(geDocument document) { _document = document; }

        /// <summary>The whole document as UTF-8 KML.</summary>
        public byte[] ToKML()
        {
            var stream = new MemoryStream();
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartElement("kml", "http://www.opengis.net/kml/2.2");
                _document.Write(w);
                w.WriteEndElement();
            }
            return stream.ToArray();
        }
    }
}
