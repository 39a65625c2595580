// Stands in for QXDM, the Windows diagnostic monitor that QxdmApplication drives through COM
// automation ("QXDM.Application" and its IQXDM2 interface), together with the phone on the
// diagnostic port. Only the automation members QxdmApplication calls are here. Setting COMPort
// connects, diagnostic requests are answered by the phone (its supported DPL interfaces are
// SupportedInterfaceIds), every request and response is collected as an item, and
// SaveItemStore writes the collected items to an item store (.isf) file, one tab-separated line
// per item: time, type, key text, parsed text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QXDM
{
  public class Application
  {
    // Values of GetServerState and GetItemType.
    private const int ServerDisconnected = 0, ServerConnected = 2;
    private const int DiagTx = 0, DiagRx = 1;

    /// <summary>DPL interface IDs the phone supports.</summary>
    public static List<int> SupportedInterfaceIds { get; set; } = new List<int> { 1, 2, 3 };

    private readonly List<Item> _items = new List<Item>();
    private readonly Dictionary<ulong, List<Item>> _clients = new Dictionary<ulong, List<Item>>();
    private readonly HashSet<int> _enabledInterfaces = new HashSet<int>();
    private uint _nextHandle = 1;
    private int _comPort;
    private string _configuration = string.Empty;

    public bool Visible { get; set; }

    public int COMPort
    {
      get { return _comPort; }
      set
      {
        _comPort = value;
        if (value == 0)
        {
          _enabledInterfaces.Clear();
        }
      }
    }

    public Application GetIQXDM2()
    {
      return this;
    }

    public int GetServerState()
    {
      return _comPort > 0 ? ServerConnected : ServerDisconnected;
    }

    public uint GetItemCount()
    {
      lock (_items)
      {
        return (uint)_items.Count;
      }
    }

    public uint RegisterClient(string name, bool unused)
    {
      lock (_clients)
      {
        _clients[_nextHandle] = new List<Item>();
        return _nextHandle++;
      }
    }

    public void UnregisterClient(ulong handle)
    {
      lock (_clients)
      {
        _clients.Remove(handle);
      }
    }

    /// <summary>
    /// Sends the request to the phone; the request and its response become the client's items
    /// 0 and 1. Returns 0 when nothing is connected or the request is unknown.
    /// </summary>
    public uint ClientRequestItem(ulong handle, string request, string args, bool wait, double timeoutMs, bool unused1, bool unused2)
    {
      if (_comPort <= 0)
      {
        return 0;
      }
      var arguments = (args ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      Item response;
      switch (request)
      {
        case "Data/DPL Get Supported Interface Name IDs Request":
          response = Response(request, new[] { (byte)SupportedInterfaceIds.Count }.Concat(SupportedInterfaceIds.Select(id => (byte)id)));
          break;
        case "Data/DPL Set Interface Logging Request":
          int interfaceId;
          if (arguments.Length == 0 || !int.TryParse(arguments[0], out interfaceId) || !SupportedInterfaceIds.Contains(interfaceId))
          {
            response = new Item(DiagRx, "[023]", "DIAG_BAD_PARM_F", new byte[0]);
            break;
          }
          _enabledInterfaces.Add(interfaceId);
          response = Response(request, new[] { (byte)interfaceId });
          break;
        case "Data/DPL Reset Request":
          _enabledInterfaces.Clear();
          response = Response(request, new byte[] { 0 });
          break;
        case "Call Origination Request":
        case "Call Termination Request":
          response = Response(request, new byte[] { 0 });
          break;
        default:
          return 0;
      }
      var requestItem = new Item(DiagTx, "[075]", request + " " + args, new byte[0]);
      lock (_items)
      {
        _items.Add(requestItem);
        _items.Add(response);
      }
      lock (_clients)
      {
        _clients[handle] = new List<Item> { requestItem, response };
      }
      return 1;
    }

    public int GetClientItemCount(ulong handle)
    {
      lock (_clients)
      {
        List<Item> items;
        return _clients.TryGetValue(handle, out items) ? items.Count : 0;
      }
    }

    public Item GetClientItem(ulong handle, int index)
    {
      lock (_clients)
      {
        return _clients[handle][index];
      }
    }

    public void ClearViewItems(string view)
    {
      lock (_items)
      {
        _items.Clear();
      }
    }

    public bool SaveItemStore(string path)
    {
      lock (_items)
      {
        File.WriteAllLines(path, _items.Select(item => string.Join("\t", item.Time.ToString("o"), item.Type, item.KeyText, item.ParsedText)));
      }
      return true;
    }

    public void SaveConfig(string path)
    {
      File.WriteAllText(path, _configuration);
    }

    public void LoadConfig(string path)
    {
      _configuration = File.ReadAllText(path);
    }

    public void QuitApplication()
    {
      COMPort = 0;
    }

    private Item Response(string request, IEnumerable<byte> payload)
    {
      var bytes = payload.ToArray();
      var text = request.Replace("Request", "Response") + ": " + string.Join(" ", bytes);
      return new Item(DiagRx, "[075]", text, bytes);
    }
  }

  /// <summary>One collected item; its fields are read from the payload bits.</summary>
  public class Item
  {
    public Item(int type, string keyText, string parsedText, byte[] payload)
    {
      Time = DateTime.UtcNow;
      Type = type;
      KeyText = keyText;
      ParsedText = parsedText;
      Payload = payload;
    }

    public DateTime Time { get; }
    public int Type { get; }
    public string KeyText { get; }
    public string ParsedText { get; }
    public byte[] Payload { get; }

    public int GetItemType()
    {
      return Type;
    }

    public string GetItemKeyText()
    {
      return KeyText;
    }

    public string GetItemParsedText()
    {
      return ParsedText;
    }

    /// <summary>
    /// The little-endian value of bitCount bits from bitOffset of the payload (bits past its end
    /// read as zero). The field type only names how QXDM shows the value.
    /// </summary>
    public object GetItemFieldValue(int fieldType, int bitCount, long bitOffset, bool unused)
    {
      long value = 0;
      for (var bit = 0; bit < bitCount; bit++)
      {
        var position = bitOffset + bit;
        if (position / 8 < Payload.Length && (Payload[position / 8] >> (int)(position % 8) & 1) != 0)
        {
          value |= 1L << bit;
        }
      }
      return (int)value;
    }
  }
}
