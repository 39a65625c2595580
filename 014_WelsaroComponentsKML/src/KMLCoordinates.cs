/*
 * Carries one measured sample at a latitude/longitude with its value, description and display
 * color, and lazily builds the placemark that every output file styles and places in its document.
 */
using System;

using Google.KML;

namespace Welsaro.Components.KML
{
    public class KMLCoordinates
    {
        public KMLCoordinates(double lat, double lon, float value, string description, KMLColor color)
        {
            Latitude = lat;
            Longitude = lon;
            Value = value;
            Description = description;
            Color = color;

            // The angle wrappers are computed once here; setting Latitude or Longitude later
            // changes neither them nor a placemark that was already built.
            GeLatitude = new geAngle90(Latitude);
            GeLongitude = new geAngle180(Longitude);
        }

        public KMLColor Color { get; private set; }
        public bool IsGPSValid
        {
            get
            {
                // Only the exact pair (0, 0) counts as invalid; (0, 12.5) is still valid.
                return
                    !(
                        this.Latitude.Equals(0) &&
                        this.Longitude.Equals(0)
                    );
            }
        }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Value { get; set; }
        public string Description { get; set; }

        internal geAngle90 GeLatitude { get; private set; }
        internal geAngle180 GeLongitude { get; private set; }

        private gePlacemark _placemark;
        internal gePlacemark Placemark
        {
            get
            {
                // Caching returns the same placemark on every access, so a StyleUrl assigned by
                // one caller is the one any folder later adds.
                if (_placemark == null)
                {
                    _placemark = this.GetPlacemark();
                }

                return _placemark;
            }
        }

        private gePlacemark GetPlacemark()
        {
            gePoint point = new gePoint(new geCoordinates(this.GeLatitude, this.GeLongitude));
            gePlacemark placemark = new gePlacemark()
            {
                Geometry = point
            };

            placemark.Description = this.Description;

            return placemark;
        }
    }
}
