/*
 * Writes small KML files with each writer class and reads them back with LINQ to XML in the KML
 * 2.2 namespace. The tests check the folder layout, the style each placemark points at, and which
 * points are dropped. They also check that every styleUrl names a Style defined in the same
 * document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Welsaro.Components.KML;
using Xunit;

namespace Welsaro.Tests.KML
{
    public class KMLWriterTests
    {
        static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        static string TempKml() { return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".kml"); }

        /// <summary>
        /// Gives each Placemark's styleUrl in document order, or null where a placemark has none.
        /// </summary>
        static List<string> StyleUrls(XElement e)
        {
            return e.Descendants(Kml + "Placemark").Select(p => (string)p.Element(Kml + "styleUrl")).ToList();
        }

        static void AssertStylesDefined(XDocument doc)
        {
            // Style ids get a "#" prefix because that is the form a styleUrl uses to refer to
            // them.
            var ids = doc.Descendants(Kml + "Style").Select(s => "#" + (string)s.Attribute("id")).ToList();
            Assert.All(StyleUrls(doc.Root), url => Assert.Contains(url, ids));
        }

        [Fact]
        public void OutputFileColoursPointsByThresholdsAndDropsZeroPositions()
        {
            var channel = new KMLChannelFolder("Channel 1");
            channel.DownlinkFolder.Points.Add(new KMLCoordinates(45.1, -93.2, 4.0f, "a", KMLColor.Black));
            channel.DownlinkFolder.Points.Add(new KMLCoordinates(45.2, -93.3, 3.0f, "b", KMLColor.Black));
            channel.UplinkFolder.Points.Add(new KMLCoordinates(45.3, -93.4, 2.0f, "c", KMLColor.Black));
            channel.UplinkFolder.Points.Add(new KMLCoordinates(0, 0, 4.0f, "zero", KMLColor.Black));
            string path = TempKml();

            // With thresholds 3.5 and 2.5, point a (4.0) is above 3.5 and gets green, b (3.0) lies
            // between them and gets yellow, and c (2.0) is below 2.5 and gets red, so the KMLColor
            // passed in has no effect here.
            new KMLOutputFile(path, new List<KMLChannelFolder> { channel }, 3.5f, 2.5f).CreateKMLFile();

            var doc = XDocument.Load(path);
            var folder = doc.Root.Element(Kml + "Document").Element(Kml + "Folder");
            Assert.Equal("Channel 1", (string)folder.Element(Kml + "name"));
            Assert.Equal(new[] { "Downlink", "Uplink" }, folder.Elements(Kml + "Folder").Select(f => (string)f.Element(Kml + "name")));
            // Only three placemarks appear because the point at 0,0 is left out.
            Assert.Equal(new[] { "#green-pushpin", "#yellow-pushpin", "#red-pushpin" }, StyleUrls(folder));
            // KML writes coordinates as longitude, latitude, altitude, so the point at 45.1, -93.2
            // becomes -93.2,45.1,0.
            Assert.Equal("-93.2,45.1,0", (string)folder.Descendants(Kml + "coordinates").First());
            AssertStylesDefined(doc);
        }

        [Fact]
        public void ChannelOutputFileStylesByColourAndRefusesAnEmptyDocument()
        {
            var folder = new KMLAudioQualityFolder("AQ");
            folder.DownlinkFolder.Points.Add(new KMLCoordinates(1, 2, 0, "d", KMLColor.Orange));
            folder.UplinkFolder.Points.Add(new KMLCoordinates(3, 4, 0, "u", KMLColor.Green));
            var empty = new KMLCallPerformanceFolder("CP");
            empty.Points.Add(new KMLCoordinates(0, 0, 0, "zero", KMLColor.Red));
            string path = TempKml();

            // Here each placemark's style follows its own KMLColor. The CP folder's only point is
            // at 0,0, so that folder is dropped and a single Folder remains.
            KMLStatus status = new KMLChannelOutputFile(path, new List<KMLFolder> { folder, empty }).CreateKMLFile();

            Assert.True(status.Success);
            var doc = XDocument.Load(path);
            Assert.Equal(new[] { "#orange-pushpin", "#green-pushpin" }, StyleUrls(doc.Root));
            Assert.Single(doc.Root.Element(Kml + "Document").Elements(Kml + "Folder"));
            AssertStylesDefined(doc);

            string none = TempKml();
            // When the only folder holds just the zero point, the writer reports failure and
            // creates no file.
            Assert.False(new KMLChannelOutputFile(none, new List<KMLFolder> { empty }).CreateKMLFile().Success);
            Assert.False(File.Exists(none));
        }

        [Fact]
        public void CustomFileStylesEveryColourAndSkipsEmptyFolders()
        {
            var folder = new KMLFolder("Points");
            folder.Points.Add(new KMLCoordinates(1, 1, 0, "b", KMLColor.Blue));
            folder.Points.Add(new KMLCoordinates(2, 2, 0, "a", KMLColor.Aqua));
            folder.Points.Add(new KMLCoordinates(3, 3, 0, "o", KMLColor.Orange));
            string path = TempKml();

            new KMLCustomFile(path, new List<KMLFolder> { folder, new KMLFolder("Empty") }).CreateKMLFile();

            var doc = XDocument.Load(path);
            // This writer uses plain colour ids without the -pushpin suffix.
            Assert.Equal(new[] { "#blue", "#aqua", "#orange" }, StyleUrls(doc.Root));
            Assert.Single(doc.Root.Element(Kml + "Document").Elements(Kml + "Folder"));
            // KML colours are in aabbggrr order, so ffff0000 is opaque blue.
            Assert.Equal("ffff0000", (string)doc.Descendants(Kml + "Style").Single(s => (string)s.Attribute("id") == "blue").Descendants(Kml + "color").Single());
            AssertStylesDefined(doc);
        }

        [Fact]
        public void LatLonFileWritesEveryPointWithoutFolders()
        {
            var points = new List<KMLCoordinates>
            {
                new KMLCoordinates(10, 20, 0, "g", KMLColor.Gray),
                new KMLCoordinates(0, 0, 0, "zero", KMLColor.Red)
            };
            string path = TempKml();

            new LatLonFile().CreateFile(points, path);

            var doc = XDocument.Load(path);
            // LatLonFile puts placemarks directly in the document, and unlike the folder writers
            // it keeps the point at 0,0.
            Assert.Empty(doc.Descendants(Kml + "Folder"));
            Assert.Equal(new[] { "#gray-pushpin", "#red-pushpin" }, StyleUrls(doc.Root));
            AssertStylesDefined(doc);
        }
    }
}
