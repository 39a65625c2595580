/*
 * Property bags that carry channel, license, cloud sign-in, Bluetooth, IMS and debug settings
 * between components. Most only store values; a few add behaviour. QxdmIntance binds a channel to
 * a QXDM application and saves its ISF capture into FolderPath, with a fire-and-forget and an
 * awaitable variant. ImsSettings reads BoghePath live from the SharedCompnentInfo singleton.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Miroria.Components.Shared
{
  public class ReferenceFile
  {
    public string SourceFileName { get; set; }
    public string Name { get; set; }
    public int SampleRate { get; set; }
  }

  public class DebugModeSetting
  {
    public DebugModeSetting()
    {
      // Defaults to true; an object initializer or deserializer can still set it to false
      // afterwards.
      ChangeToNAForMagicMos = true; // Default behavior.
    }
    
    public bool ChangeToNAForMagicMos { get; set; }
  }

  public class BluetoothPairHistory
  {
    public string SerialNumber { get; set; }
    public int ChannelIndex { get; set; }
    public string RemoteBtAddress { get; set; }
    public string LinkKeyRaw { get; set; }
  }

  public class LicenseWarning
  {
    public bool Is60DayClicked { get; set; }
    public bool Is30DayClicked { get; set; }
    public bool Is7DayClicked { get; set; }
  }

  
  public class ChannelDNIS
  {
    public uint ChannelIndex { get; set; }
    public String DNIS { get; set; }
    public Int32 SampleRateInt { get; set; }
    public string NumberCallingFrom { get; set; }
  }

  public class ChannelConfig
  {
    public string DisplayName { get; set; }
    public string Title { get; set; }
    public string Settings { get; set; }
    public string QxdmSettings { get; set; }
    public bool IsConnected { get; set; }
  }

  public class ChannelConfigExecutionDisplay
  {
    public int ChannelIndex { get; set; }
    public string Settings { get; set; }
  }

  public class QuaredexSettings
  {
    public string Tenant { get; set; }
    public string ClientId { get; set; }
    public string RedirectUri { get; set; }
    public string AADInstance { get; set; }
    public string UxResourceId { get; set; }
    public string NbResourceId { get; set; }
    public string QuaredexApiUrl { get; set; }
  }

  public class QxdmIntance
  {
    public int ChannelIndex { get; set; }
    public Miroria.QXDM.QxdmApplication QxdmApplication { get; set; }
    public bool IsConnected { get; set; }
    public long TotalPackets { get; set; }
    public long CurrentPacket { get; set; }
    public double Rate { get; set; }
    public string ComPort { get; set; }
    public string FolderPath { get; set; }
    public string BaseISFName { get; set; }
    public string DumpFolder { get; set; }

    /// <summary>
    /// Starts SaveAsync without awaiting it, so true comes back before the save finishes; callers
    /// that need completion or errors should use SaveIsfFileAsync.
    /// </summary>
    public bool SaveIsfFile(string fname = null)
    {
      var folder = this.FolderPath;
      if (fname == null)
      {
        // The name is stamped one second ahead of the clock: a reading of 14:05:09 gives a name
        // ending in .14-05-10.isf after the month-day part.
        var currTime = DateTime.Now + new TimeSpan(0, 0, 1);
        // Invariant culture keeps digits and separators the same on every system locale.
        var dateTimeStr = currTime.ToString("MM-dd.HH-mm-ss", CultureInfo.InvariantCulture);
        fname = this.BaseISFName + "_" + dateTimeStr + ".isf";
      }
      // Path.Combine returns fname unchanged when it is rooted, and throws when FolderPath is
      // null.
      var outputname = System.IO.Path.Combine(folder, fname);
      if (this.QxdmApplication != null)
      {
        this.QxdmApplication.SaveAsync(outputname);
      }
      // True is returned whether or not a QXDM application was attached.
      return true;
    }

    /// <summary>
    /// Same naming as SaveIsfFile, but awaits the save, so failures reach the caller and completion
    /// is known.
    /// </summary>
    public async Task<bool> SaveIsfFileAsync(string fname = null)
    {
      var folder = this.FolderPath;
      if (fname == null)
      {
        var currTime = DateTime.Now + new TimeSpan(0, 0, 1);
        var dateTimeStr = currTime.ToString("MM-dd.HH-mm-ss", CultureInfo.InvariantCulture);
        fname = this.BaseISFName + "_" + dateTimeStr + ".isf";
      }
      var outputname = System.IO.Path.Combine(folder, fname);
      if (this.QxdmApplication != null)
      {
        await this.QxdmApplication.SaveAsync(outputname);
      }
      return true;
    }
  }

  public class DuplicateServerData
  {
    //if enabled
    public bool EnableServerDataDuplication { get; set; } = false;

    public string SharedLocationPath { get; set; }


    // if true then manager will send execution complete request using shared\\unique data loc.
    public bool CompleteUsingDuplicateServerData { get; set; } = false;
  }

  public class ChannelDescription
  {
    public int LogicalChannelIndex { get; set; }
    public String TaskType { get; set; }
    /// <summary>
    /// Sample rate is a string here, while ChannelDNIS holds it as an Int32.
    /// </summary>
    public String SampleRateInt { get; set; }
    public String ExternalSource { get; set; }
  }

  public class LiveAudioMonitoring
  {
    public int LogicalChannelIndex { get; set; }
    public int ExternalChannelIndex { get; set; }
    public bool IsLiveMonitoringEnabled { get; set; }
  }

  public class LiveAudioMonitorStatus
  {
    public int LogicalChannelIndex { get; set; }
    public bool IsMonitorEnabled { get; set; }
  }

  public class NomadLicenseInfo
  {
    public string SerialNumber { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string OSVersion { get; set; }
    public string ProcessorCount { get; set; }
    public string CLRVersion { get; set; }
    public long WorkingSet { get; set; }
    public string AppVersion { get; set; }
    public string ProcessorArchitecture { get; set; }
  }

  public class ImsSettings
  {
    /// <summary>
    /// Has no setter and reads the singleton on every get, so changes there show up immediately.
    /// </summary>
    public string BoghePath
    {
      get
      {
        return SharedCompnentInfo.Instance.BoghePath;
      }
    }

    public string RemoteRecordPath
    {
      get;
      set;
    }

    public string SIP
    {
      get;
      set;
    }
  }

  public class MTStartHack
  {
    public int CampaignStartTime { get; set; }
    
    public int NomadStartTime { get; set; }
    
    public bool InfiniteFirstCallWaitTime { get; set; }
  }
}
