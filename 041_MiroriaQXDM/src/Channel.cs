/*
 * Holds a channel's index and the relative paths to its pcap, flows and ISF capture data; instance
 * Save passes itself to the static overload.
 */
using System;
using Equals;

namespace Miroria.QXDM
{
  [Equatable]
  public class Channel
  {
    public uint Index { get; set; }
    public string PcapRelativeFilepath { get; set; }
    public string FlowsRelativeFilepath { get; set; }
    public string IsfCaptureFolder { get; set; }

    public void Save()
    {
      Save(this);
    }

    public static void Save(Channel channel)
    {

    }
  }
}
