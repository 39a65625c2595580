// Stands in for qxdm_pcap_export.exe, the QXDM tool that QxdmApplication.StartIsfMerge runs to
// merge a channel's item store (.isf) files into one packet capture:
//   QxdmPcapExport "<folder>/*.isf" --mergelevel=2 --mergename=<name> --outdir="<dir>"
// It reads the .isf files the QXDM stand-in writes (one tab-separated item a line), oldest
// first, and writes <dir>/<name>.pcap (one record per item, DLT_USER0) and <dir>/<name>_flows.csv
// (items per .isf file). Exits 1 with a message on standard error when there is nothing to merge.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace QxdmPcapExport
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      var pattern = args.FirstOrDefault(a => !a.StartsWith("--"));
      var name = Option(args, "--mergename=") ?? "merged";
      var outDir = Option(args, "--outdir=");
      if (pattern == null || outDir == null)
      {
        Console.Error.WriteLine("usage: QxdmPcapExport <folder>/*.isf --mergename=<name> --outdir=<dir>");
        return 1;
      }

      var folder = Path.GetDirectoryName(pattern);
      var isfFiles = Directory.Exists(folder)
        ? Directory.GetFiles(folder, Path.GetFileName(pattern)).OrderBy(File.GetLastWriteTimeUtc).ToArray()
        : new string[0];
      if (isfFiles.Length == 0)
      {
        Console.Error.WriteLine("No item store files match " + pattern);
        return 1;
      }

      Directory.CreateDirectory(outDir);
      var flows = new StringBuilder("File,Items").AppendLine();
      using (var pcap = new BinaryWriter(File.Create(Path.Combine(outDir, name + ".pcap"))))
      {
        // pcap global header: magic, version 2.4, zone, accuracy, snap length, DLT_USER0
        pcap.Write(0xa1b2c3d4u);
        pcap.Write((ushort)2);
        pcap.Write((ushort)4);
        pcap.Write(0);
        pcap.Write(0u);
        pcap.Write(65535u);
        pcap.Write(147u);
        foreach (var isfFile in isfFiles)
        {
          var items = File.ReadAllLines(isfFile).Where(line => line.Length > 0).ToArray();
          foreach (var item in items)
          {
            var time = DateTime.Parse(item.Split('\t')[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToUniversalTime();
            var seconds = (long)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            var data = Encoding.UTF8.GetBytes(item);
            pcap.Write((uint)seconds);
            pcap.Write((uint)(time.Ticks % TimeSpan.TicksPerSecond / 10));
            pcap.Write((uint)data.Length);
            pcap.Write((uint)data.Length);
            pcap.Write(data);
          }
          flows.AppendLine(Path.GetFileName(isfFile) + "," + items.Length);
        }
      }
      File.WriteAllText(Path.Combine(outDir, name + "_flows.csv"), flows.ToString());
      return 0;
    }

    private static string Option(string[] args, string prefix)
    {
      var arg = args.FirstOrDefault(a => a.StartsWith(prefix));
      return arg == null ? null : arg.Substring(prefix.Length).Trim('"');
    }
  }
}
