using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Miroria.Components.Shared
{
  /// <summary>
  /// The application's shared state. The Bluetooth pair history and the reference files last
  /// between runs in SharedComponentInfo.json in the app data folder; the rest lives for the run.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class SharedCompnentInfo
  {
    private const string StateFileName = "SharedComponentInfo.json";

    private static readonly Lazy<SharedCompnentInfo> _instance = new Lazy<SharedCompnentInfo>(() =>
      new SharedCompnentInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Welsaro", "Nomad")));

    public static SharedCompnentInfo Instance
    {
      get { return _instance.Value; }
    }

    /// <summary>
    /// Set by the Kraken build (KRAKEN defined).
    /// </summary>
#if KRAKEN
    public static readonly bool IsKarken = true;
#else
    public static readonly bool IsKarken = false;
#endif

    /// <summary>
    /// Reads the saved state of the given folder, if there is one; the folder is created when absent.
    /// </summary>
    public SharedCompnentInfo(string appDataFolder)
    {
      AppDataFolder = appDataFolder;
      Directory.CreateDirectory(appDataFolder);
      var stateFile = Path.Combine(appDataFolder, StateFileName);
      if (File.Exists(stateFile))
      {
        JsonConvert.PopulateObject(File.ReadAllText(stateFile), this, JsonSerializerSettings);
      }
    }

    public DateTime NomadDateTimeUtc
    {
      get { return DateTime.UtcNow; }
    }

    public DateTime NomaDateTime
    {
      get { return DateTime.Now; }
    }

    public string AppDataFolder { get; private set; }

    public string SerialNumber { get; set; }

    public string BoghePath { get; set; }

    /// <summary>
    /// While this file exists the audio server settings are taken as valid without a request.
    /// </summary>
    public string ByPassAudioServerValidation
    {
      get { return Path.Combine(AppDataFolder, "ByPassAudioServerValidation"); }
    }

    public bool DoesPolqaOldVersionFileExist
    {
      get { return File.Exists(Path.Combine(AppDataFolder, "PolqaOldVersion")); }
    }

    public MTStartHack MTStartHack { get; } = new MTStartHack();

    public Guid MTCallCampaignId { get; set; }

    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<BluetoothPairHistory> BluetoothPairHistory { get; private set; } = new List<BluetoothPairHistory>();

    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<ReferenceFile> ReferenceFiles { get; private set; } = new List<ReferenceFile>();

    /// <summary>
    /// Adds a user's wave file to the reference files and saves the state.
    /// </summary>
    public void SaveUserReferenceFile(string path, int sampleRate)
    {
      ReferenceFiles.Add(new ReferenceFile
      {
        SourceFileName = path,
        Name = Path.GetFileNameWithoutExtension(path),
        SampleRate = sampleRate
      });
      File.WriteAllText(Path.Combine(AppDataFolder, StateFileName), JsonConvert.SerializeObject(this, Formatting.Indented, JsonSerializerSettings));
    }

    public ImsSettings ImsSettings { get; } = new ImsSettings();

    public object ImsClient { get; set; }

    public DebugModeSetting DebugModeSetting { get; private set; } = new DebugModeSetting();

    /// <summary>
    /// Reads DebugModeSetting.json from the app data folder; without it the defaults apply.
    /// </summary>
    public void InitializeDebugMode()
    {
      var settingFile = Path.Combine(AppDataFolder, "DebugModeSetting.json");
      DebugModeSetting = File.Exists(settingFile)
        ? JsonConvert.DeserializeObject<DebugModeSetting>(File.ReadAllText(settingFile), JsonSerializerSettings)
        : new DebugModeSetting();
    }

    public IEnumerable<ChannelDNIS> ChannelDNIS { get; set; } = new List<ChannelDNIS>();

    public IEnumerable<int> VqConfiguredChannels { get; set; } = new List<int>();

    /// <summary>
    /// Channels across all devices; the reports have columns for twelve.
    /// </summary>
    public int ChannelCount { get; set; } = 12;

    /// <summary>
    /// The channel shown in the report's seventh column (channels below 6 keep their own).
    /// </summary>
    public uint ChannelReportOffsetIndex { get; set; } = 6;

    public bool WMSheetsAvailable { get; set; }

    /// <summary>
    /// Windows' User Account Control setting (EnableLUA).
    /// </summary>
    public bool IsUacEnabled
    {
      get
      {
        var value = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA", 0);
        return value is int && (int)value != 0;
      }
    }

    public bool HighAccuracyModeOn { get; set; }

    public bool IsHDServer { get; set; }

    public bool HasHardwareLostConnection { get; set; }

    public JsonSerializerSettings JsonSerializerSettings { get; } = new JsonSerializerSettings();
  }
}
