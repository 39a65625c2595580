using System;
using System.Collections.Generic;


using Google.KML;

namespace Welsaro.Components.KML
{
    /// <summary>
    /// Base folder holding a name and its points. Subclasses override the virtual members to cover
    /// nested points.
    /// </summary>
    public class KMLFolder
    {
        public KMLFolder(string folderName)
        {
            this.Name = folderName;
            this.Points = new List<KMLCoordinates>();
        }

        public string Name { get; set; }
        public List<KMLCoordinates> Points { get; private set; }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        internal virtual List<KMLCoordinates> GetPoints()
        {
            return this.Points;
        }

        /// <summary>
        /// Checks the points contained in the collection and determines
        /// if at least 1 of the points has valid GPS coordinates.
        /// </summary>
        /// <returns>Returns true if there is at least 1 valid GPS coordinate.</returns>
        internal virtual bool ContainsValidPoints()
        {
            // A folder with no points has no valid points.
            if (Points.Count <= 0)
            {
                return false;
            }

            foreach(var point in Points)
            {
                if (point.IsGPSValid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Points at exactly 0,0 are left out, so a folder whose positions are all missing is still
        /// written, but with no placemarks.
        /// </summary>
        internal virtual geFolder GetGeFolder()
        {
            geFolder folder = new geFolder();
            folder.Name = this.Name;
            foreach (KMLCoordinates coordinate in this.Points)
            {
                if (coordinate.IsGPSValid)
                {
                    folder.Features.Add(coordinate.Placemark);
                }
            }
            return folder;
        }
    }
}
