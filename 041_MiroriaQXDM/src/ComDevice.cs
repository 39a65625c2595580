/*
 * Describes one serial COM device and derives its port name, port number and GPS label from
 * DisplayName. PortName feeds both Port and GPSDisplayName, and the entry whose DisplayName is
 * "Disconnect" gets its own port value and label.
 */
using System;
using System.Text.RegularExpressions;
using Equals;
using Miroria.Extensions.StringExtensions;

namespace Miroria.QXDM
{
  // http://www.devguru.com/content/technologies/wml_ref/serialcommunication.html
  // https://support.microsoft.com/en-us/kb/824723
  // https://support.microsoft.com/en-us/help/824723/appendix-c-gps-nmea-strings
  // http://www.gpspassion.com/forumsen/topic.asp?TOPIC_ID=108959
  [Equatable]
  public class ComDevice
  {
    public string Name { get; set; }
    public string DeviceID { get; set; }
    public string PnpDeviceID { get; set; }
    public string Description { get; set; }
    public string DisplayName { get; set; }

    /// <summary>
    /// Group 1 is the first "COM" plus any digits after it, e.g. "USB Serial (COM12)" gives
    /// "COM12"; with no match the value is an empty string.
    /// </summary>
    private readonly Regex _comPortRegex = new Regex(@"(COM(\d+)?)",
      RegexOptions.Compiled);
    public string PortName
    {
      get
      {
        return _comPortRegex.Match(DisplayName).Groups[1].Value;
      }
    }

    public int Port
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(PortName))
        {
          return PortName.Replace("COM", string.Empty).ValueOrDefault(0);
        }

        if (DisplayName == "Disconnect")
        {
          return 0;
        }

        // -1 marks any other name without a COM port.
        return -1;
      }
    }

    public string GPSDisplayName
    {
      get
      {
        if (DisplayName == "Disconnect")
        {
          return DisplayName;
        }

        return $"{PortName} {Description}";
      }
    }
  }
}
