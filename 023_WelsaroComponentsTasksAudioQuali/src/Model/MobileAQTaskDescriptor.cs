/*
 * Describes a mobile-side audio quality task. It carries the uplink collection flags and a set of
 * connection settings: host, port, identities, realm, IP version, transport and codecs. It reads
 * them from XML descriptor fields or a string metadata dictionary and writes them back in both
 * forms. CompleteData picks a path from the logger's descriptor device. For the audio server it
 * updates the AFS log with downlink scores, starts an uplink score download and blocks on
 * _scoresEvent until the download callback or an early exit sets it. For a local base device it
 * can also build the paired base-mode descriptor for the other channel.
 */
using Welsaro.Components.AudioServer;
using Welsaro.Components.OLSClient;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;

using Miroria.Components.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Welsaro.Components.Messages;

using log4net;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
	public partial class MobileAQTaskDescriptor : AQTaskDescriptor
	{
		/// <summary>
		/// Fixes the task type and the devices a user may pick for the far end. It starts with an
		/// empty ConnectionInformation so that later Parse calls and metadata reads have an object
		/// to fill.
		/// </summary>
		public MobileAQTaskDescriptor()
		{
			TaskType = TaskType.AQ_MOBILE;
			AvailableExternalDevices = new ExternalDevice[] { ExternalDevice.AudioServer, ExternalDevice.HDAudioServer, ExternalDevice.MiroriaCopperBridge,
				ExternalDevice.LandlineModule, ExternalDevice.LandLineRemoteReceiver, ExternalDevice.LocalBase, ExternalDevice.RemoteBase };
			ConnectionInfo = new ConnectionInformation();
		}

		/// <summary>
		/// Connection Information
		/// </summary>
		private ConnectionInformation connectionInfo;
		/// <summary>
		/// Replacing the whole object goes through SetProperty. Assigning Host, Port or the other
		/// members on the existing object does not pass through this setter.
		/// </summary>
		public ConnectionInformation ConnectionInfo
		{
			get { return connectionInfo; }
			set { SetProperty<ConnectionInformation>(ref connectionInfo, value, nameof(ConnectionInfo)); }
		}

		private string boghePath;
		public string BoghePath
		{
			get { return boghePath; }
			set { SetProperty<string>(ref boghePath, value, nameof(BoghePath)); }
		}

		/// <summary>
		/// Collect Uplink Scores
		/// </summary>
		private bool collectUplinkScores;
		public bool CollectUplinkScores
		{
			get
			{
				return collectUplinkScores;
			}
			set
			{
				SetProperty<bool>(ref collectUplinkScores, value, nameof(CollectUplinkScores));
			}
		}

		/// <summary>
		/// Collect Uplink Files
		/// </summary>
		private bool collectUplinkFiles;
		public bool CollectUplinkFiles
		{
			get { return collectUplinkFiles; }
			set { SetProperty<bool>(ref collectUplinkFiles, value, nameof(CollectUplinkFiles)); }
		}

		/// <summary>
		/// Only the two audio server devices allow the completion state to go back to incomplete.
		/// The HD server branch of CompleteData returns Incomplete when it does not report Error.
		/// </summary>
		public override bool CanRevertToIncomplete
		{
			get
			{
				return SelectedExternalDevice.Equals(ExternalDevice.AudioServer) || SelectedExternalDevice.Equals(ExternalDevice.HDAudioServer);
			}
		}

		/// <summary>
		/// Builds the label from the selected device. The local base shows its channel one-based,
		/// so ExternalDeviceChannelIndex 0 reads "channel 1". The last two listed devices, and any
		/// device not listed, give an empty string.
		/// </summary>
		public override string ExternalDeviceFriendlyName
		{
			get
			{
				string result = "";
				switch (this.SelectedExternalDevice)
				{
					case ExternalDevice.AudioServer:
						result = "Audio Server";
						break;
					case ExternalDevice.LandlineModule:
						result = "Landline Module";
						break;
					case ExternalDevice.LandLineRemoteReceiver:
						result = "Landline on remote unit";
						break;
					case ExternalDevice.LocalBase:
						result = $"Base task on channel {this.ExternalDeviceChannelIndex + 1U}";
						break;
					case ExternalDevice.RemoteBase:
						result = "Base task on remote unit";
						break;
					case ExternalDevice.HDAudioServer:
						break;
					case ExternalDevice.MiroriaCopperBridge:
						break;
				}
				return result;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MobileAQTaskDescriptor"/> class. 
		/// </summary>
		/// <param name="element"></param>
		protected MobileAQTaskDescriptor(XElement element)
		  : this()
		{
			// this() has already filled the defaults. The audio server is selected before Parse
			// runs, so Parse starts with that device set.
			SelectedExternalDevice = ExternalDevice.AudioServer;
			Parse(element);
		}

		/// <summary>
		/// Signalled when uplink score collection ends. An AutoResetEvent releases one WaitOne in
		/// CompleteData per Set and then resets for the next completion.
		/// </summary>
		readonly AutoResetEvent _scoresEvent = new AutoResetEvent(false);

		/// <summary>
		/// Initializes a new instance of the <see cref="MobileAQTaskDescriptor"/> class. 
		/// </summary>
		/// <param name="descriptorDefinitions"></param>
		protected MobileAQTaskDescriptor(Dictionary<string, string> descriptorDefinitions)
			: base(descriptorDefinitions)
		{
			// Chains to the base dictionary constructor rather than this(), so this class's
			// parameterless defaults are not run. Parse creates ConnectionInfo when it is null.
			Parse(descriptorDefinitions);
		}

		public override void OnSelectedExternalDeviceChanged()
		{
			// Only the plain audio server sets NeedsAudioServer; choosing the HD audio server
			// leaves it false.
			base.OnSelectedExternalDeviceChanged();
			//just update audioserver for now
			NeedsAudioServer = SelectedExternalDevice == ExternalDevice.AudioServer;
		}

		/// <summary>
		/// Parse
		/// </summary>
		/// <param name="element"></param>
		public override void Parse(XElement element)
		{
			// Base fields are parsed first. ConnectionInfo is recreated only if it is null, so the
			// descriptor fields below update the existing object in place.
			base.Parse(element);
			ConnectionInfo = ConnectionInfo ?? new ConnectionInformation();
			foreach (var xElement in element.Descendants("descriptorfield"))
			{
				var xAttrValue = xElement.Attribute("value");
				// Matches on the name attribute, and an element without one throws. Names not
				// listed here are ignored. Known names need a value attribute, and bool.Parse,
				// int.Parse and Enum.Parse throw on text they cannot read.
				switch (xElement.Attribute("name").Value)
				{
					case "collectuplinkfiles":
						CollectUplinkFiles = bool.Parse(xAttrValue.Value);
						break;
					case "collectuplinkscores":
						CollectUplinkScores = bool.Parse(xAttrValue.Value);
						break;
					case "connection.host":
						ConnectionInfo.Host = xAttrValue.Value;
						break;
					case "connection.port":
						ConnectionInfo.Port = int.Parse(xAttrValue.Value);
						break;
					case "connection.publicidentity":
						ConnectionInfo.PublicIdentity = xAttrValue.Value;
						break;
					case "connection.privateidentity":
						ConnectionInfo.PrivateIdentity = xAttrValue.Value;
						break;
					case "connection.password":
						ConnectionInfo.Password = xAttrValue.Value;
						break;
					case "connection.realm":
						ConnectionInfo.Realm = xAttrValue.Value;
						break;
					case "connection.ipversion":
						ConnectionInfo.IpVersion = (ConnectionInformation.IpVersionType)Enum.Parse(typeof(ConnectionInformation.IpVersionType), xAttrValue.Value);
						break;
					case "connection.transport":
						ConnectionInfo.Transport = (ConnectionInformation.TransportType)Enum.Parse(typeof(ConnectionInformation.TransportType), xAttrValue.Value);
						break;
					case "connection.codec.nb_be":
						// Codec flags only add to the current Codecs list. A false value leaves it
						// unchanged, and codecs already in the list stay there.
						if (bool.Parse(xAttrValue.Value))
						{
							ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.NarrowbandBE);
						}
						break;
					case "connection.codec.nb_oa":
						if (bool.Parse(xAttrValue.Value))
						{
							ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.NarrowbandOA);
						}
						break;
					case "connection.codec.wb_be":
						if (bool.Parse(xAttrValue.Value))
						{
							ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.WidebandBE);
						}
						break;
					case "connection.codec.wb_oa":
						if (bool.Parse(xAttrValue.Value))
						{
							ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.WidebandOA);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Emits descriptorfield elements for the two flags and for the host, port, identity,
		/// password and realm values, nested as written. Parse(XElement) still finds the nested
		/// ones because it walks Descendants. XAttribute rejects a null value, so a null Host,
		/// identity, password or realm makes this throw.
		/// </summary>
		internal override XElement GetDescriptorElements()
		{
			return new XElement("descriptorfield",
				new XAttribute("name", "collectuplinkfiles"),
				new XAttribute("value", CollectUplinkFiles.ToString()),
					new XElement("descriptorfield",
					new XAttribute("name", "collectuplinkscores"),
					new XAttribute("value", CollectUplinkScores.ToString()),
						new XElement("descriptorfield",
						new XAttribute("name", "connection.host"),
						new XAttribute("value", ConnectionInfo.Host)),
						new XElement("descriptorfield",
						new XAttribute("name", "connection.port"),
						new XAttribute("value", ConnectionInfo.Port)),
						new XElement("descriptorfield",
						new XAttribute("name", "connection.publicidentity"),
						new XAttribute("value", ConnectionInfo.PublicIdentity)),
						new XElement("descriptorfield",
						new XAttribute("name", "connection.privateidentity"),
						new XAttribute("value", ConnectionInfo.PrivateIdentity)),
						new XElement("descriptorfield",
						new XAttribute("name", "connection.password"),
						new XAttribute("value", ConnectionInfo.Password)),
						new XElement("descriptorfield",
						new XAttribute("name", "connection.realm"),
						new XAttribute("value", ConnectionInfo.Realm))));
		}

		/// <summary>
		/// Without a ConnectionInfo only the two flags are returned. Otherwise null strings become
		/// empty and each codec becomes a True/False entry. The keys match those Parse(Dictionary)
		/// reads, so the two round-trip.
		/// </summary>
		internal override Dictionary<string, string> GetExtendedMetaData()
		{
			if (ConnectionInfo == null)
			{
				return new Dictionary<string, string>()
				{
					{ "CollectUplinkFiles", CollectUplinkFiles.ToString() },
					{ "CollectUplinkScores", CollectUplinkScores.ToString() },
				};
			}
			return new Dictionary<string, string>()
			{
				{ "CollectUplinkFiles", CollectUplinkFiles.ToString() },
				{ "CollectUplinkScores", CollectUplinkScores.ToString() },
				{ "Connection.Host", ConnectionInfo.Host ?? string.Empty },
				{ "Connection.Port", ConnectionInfo.Port.ToString() },
				{ "Connection.PublicIdentity", ConnectionInfo.PublicIdentity ?? string.Empty },
				{ "Connection.PrivateIdentity", ConnectionInfo.PrivateIdentity ?? string.Empty },
				{ "Connection.Password", ConnectionInfo.Password ?? string.Empty },
				{ "Connection.Realm", ConnectionInfo.Realm ?? string.Empty },
				{ "Connection.IpVersion", ConnectionInfo.IpVersion.ToString() },
				{ "Connection.Transport", ConnectionInfo.Transport.ToString() },
				{ "Connection.Codec.nb_be", ConnectionInfo.Codecs.Contains(ConnectionInformation.CodecType.NarrowbandBE).ToString() },
				{ "Connection.Codec.nb_oa", ConnectionInfo.Codecs.Contains(ConnectionInformation.CodecType.NarrowbandOA).ToString() },
				{ "Connection.Codec.wb_be", ConnectionInfo.Codecs.Contains(ConnectionInformation.CodecType.WidebandBE).ToString() },
				{ "Connection.Codec.wb_oa", ConnectionInfo.Codecs.Contains(ConnectionInformation.CodecType.WidebandOA).ToString() },
			};
		}

		public override void Parse(Dictionary<string, string> metadata)
		{
			base.Parse(metadata);
			string value;
			// Every key is optional. A missing flag defaults to false, and the connection fields
			// fall back to the literals below: port 5060, IPv4, UDP and an empty password. Values
			// that are present are parsed strictly, so malformed text throws.
			CollectUplinkFiles = metadata.TryGetValue("CollectUplinkFiles", out value) ? bool.Parse(value) : false;
			CollectUplinkScores = metadata.TryGetValue("CollectUplinkScores", out value) ? bool.Parse(value) : false;
			ConnectionInfo = ConnectionInfo ?? new ConnectionInformation();
			ConnectionInfo.Host = metadata.TryGetValue("Connection.Host", out value) ? value : "192.168.1.1";
			ConnectionInfo.Port = metadata.TryGetValue("Connection.Port", out value) ? int.Parse(value) : 5060;
			ConnectionInfo.PublicIdentity = metadata.TryGetValue("Connection.PublicIdentity", out value) ? value : "sip:jondoe@open-ims.test";
			ConnectionInfo.PrivateIdentity = metadata.TryGetValue("Connection.PrivateIdentity", out value) ? value : "johndoe@open-ims.test";
			ConnectionInfo.Password = metadata.TryGetValue("Connection.Password", out value) ? value : string.Empty;
			ConnectionInfo.Realm = metadata.TryGetValue("Connection.Realm", out value) ? value : "open-ims.test";
			ConnectionInfo.IpVersion = metadata.TryGetValue("Connection.IpVersion", out value) ? (ConnectionInformation.IpVersionType)Enum.Parse(typeof(ConnectionInformation.IpVersionType), value) : ConnectionInformation.IpVersionType.IPv4;
			ConnectionInfo.Transport = metadata.TryGetValue("Connection.Transport", out value) ? (ConnectionInformation.TransportType)Enum.Parse(typeof(ConnectionInformation.TransportType), value) : ConnectionInformation.TransportType.UDP;
			// Codecs is replaced with a new list here, unlike in Parse(XElement). Only codec keys
			// whose value parses as true end up in it, and with no codec keys the list is empty.
			ConnectionInfo.Codecs = new List<ConnectionInformation.CodecType>();
			if (metadata.TryGetValue("Connection.Codec.nb_be", out value) && bool.Parse(value))
			{
				ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.NarrowbandBE);
			}
			if (metadata.TryGetValue("Connection.Codec.nb_oa", out value) && bool.Parse(value))
			{
				ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.NarrowbandOA);
			}
			if (metadata.TryGetValue("Connection.Codec.wb_be", out value) && bool.Parse(value))
			{
				ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.WidebandBE);
			}
			if (metadata.TryGetValue("Connection.Codec.wb_oa", out value) && bool.Parse(value))
			{
				ConnectionInfo.Codecs.Add(ConnectionInformation.CodecType.WidebandOA);
			}
		}

		/// <summary>
		/// Only a local base device has a partner. It returns a base-mode descriptor for channel
		/// localTargetIndex whose own device points back as LocalMobile. The partner copies the
		/// cycle count, scoring model, reference file, sample rate and POLQA version. Every other
		/// device returns null.
		/// </summary>
		public override TaskDescriptor GetComplimentaryTaskDescriptor(uint localTargetIndex)
		{
			if (SelectedExternalDevice == ExternalDevice.LocalBase)
			{
				return new BaseModeAQTaskDescriptor
				{
					ExternalDeviceChannelIndex = localTargetIndex,
					SelectedExternalDevice = ExternalDevice.LocalMobile,
					CycleCount = CycleCount,
					ScoringModel = ScoringModel,
					ReferenceFilePath = ReferenceFilePath,
                    SampleRate = SampleRate,
					PolqaVersion = PolqaVersion
				};
			}

			return null;
		}

		public override TaskDescriptor Clone()
		{
			// The base clone is cast back to this type. The uplink flags, the connection and
			// BoghePath are the fields this class adds, and it copies them itself.
			var td = base.Clone() as MobileAQTaskDescriptor;
			td.CollectUplinkFiles = CollectUplinkFiles;
			td.CollectUplinkScores = CollectUplinkScores;
			// The clone gets its own copy; a null ConnectionInfo becomes a new default instance.
			td.ConnectionInfo = ConnectionInfo?.Clone() ?? new ConnectionInformation();
			td.BoghePath = BoghePath;
			return td;
		}

		/// <summary>
		/// Complete Sample Data
		/// </summary>
		/// <returns></returns>
		public override DataCompletionResult CompleteData(TaskChannelLogger logger, List<TaskChannelLogger> allLoggers)
		{
			// Any exception, including a failed internet check, reports Error, with the exception
			// text as the message.
			try
			{
				// The descriptor comes from the logger, not from this instance, so the device
				// checks below follow what the logger recorded. _scoresEvent still belongs to this
				// instance.
				MobileAQTaskDescriptor taskDescriptor = logger.TaskDescriptor as MobileAQTaskDescriptor;
				if (taskDescriptor == null)
				{
					throw new ArgumentException("logger.TaskDescriptor must be of type MobileAQTaskDescriptor", "logger");
				}

				// Completion needs network access. Without it, the exception thrown below is
				// caught and reported as Error.
				if (!InternetConnection.IsConnectedToInternet())
				{
					throw new Exception("Failed to detected valid internet connection");
				}

				// The AFS log is updated with downlink scores first. Then the uplink score
				// download starts, and WaitOne blocks this thread until OnUplinkScores or an early
				// exit in GetUplinkScores sets the event. The result is Complete however the
				// scores came back.
				if (taskDescriptor.SelectedExternalDevice == ExternalDevice.AudioServer)
				{
					GatherAFSFiles(logger, taskDescriptor, AudioTransferDirection.Downlink);
					GetUplinkScores(logger);
					_scoresEvent.WaitOne();
					return new DataCompletionResult(CompletionState.Complete, string.Empty);
				}
				else if (taskDescriptor.SelectedExternalDevice == ExternalDevice.HDAudioServer)
				{
					// When the message list exists, the result is Error unless at least one
					// non-null uplink message has a non-zero score. A null list, or such a
					// message, gives Incomplete.
					if (logger.GetMessages<MOSResultBaseMessage>() != null)
					{
						var hasResults = logger.GetMessages<MOSResultBaseMessage>()
							.Any(message => message != null && message.TransferDirection.Equals(AudioTransferDirection.Uplink) && !message.Score.Equals(0.0f));
						if (!hasResults)
						{
							return new DataCompletionResult(CompletionState.Error, string.Empty);
						}
					}
					return new DataCompletionResult(CompletionState.Incomplete, string.Empty);
				}

				// Every other device uses the base completion logic.
				return base.CompleteData(logger, allLoggers);
			}
			catch (Exception ex)
			{
				return new DataCompletionResult(CompletionState.Error, ex.ToString());
			}
		}

		/// <summary>
		/// Collects the logger's uplink summary messages and hands them to a ScoreCollector built
		/// from the channel metadata and the alias "US". Its GotUplinkScores event sets
		/// _scoresEvent. With no uplink messages, or on any exception, the event is set at once so
		/// CompleteData does not wait.
		/// </summary>
		private void GetUplinkScores(TaskChannelLogger logger)
		{
			try
			{
				// create a list of messages, where uplink direction is required
				var messages = logger.GetMessages<MOSSummaryResultBaseMessage>();
				List<MOSSummaryResultBaseMessage> uplinkDirectionMessages = new List<MOSSummaryResultBaseMessage>();
				foreach (MOSSummaryResultBaseMessage message in messages)
				{
					if (message.TransferDirection == AudioTransferDirection.Uplink)
					{
						uplinkDirectionMessages.Add(message);
					}
				}

				if (uplinkDirectionMessages.Count > 0)
				{
					// create score collector passing in the loggers meta data (to uniquely match the data), audio server metadata
					ScoreCollector scoreCollector = new ScoreCollector(logger.ChannelMetaData, "US");
					scoreCollector.GotUplinkScores += OnUplinkScores;
					scoreCollector.AddMessagesToGet(uplinkDirectionMessages);
					// The handler is attached before DownloadScores, so a callback raised during
					// that call still sets the event.
					scoreCollector.DownloadScores();
				}
				else
				{
					_scoresEvent.Set();
				}
			}
			catch { _scoresEvent.Set(); }
		}

		/// <summary>
		/// Updates the AFS log file named in the logger's extended metadata. It returns quietly
		/// when AFS is off, when the key is missing or when the file does not exist. Downlink
		/// messages are added only when Downlink is requested. The log is then written to the
		/// directory of the logger's file. Failures are logged, not thrown, so completion carries
		/// on.
		/// </summary>
		private void GatherAFSFiles(TaskChannelLogger logger, MobileAQTaskDescriptor taskDescriptor, AudioTransferDirection transferDirection)
		{
			if (!taskDescriptor.IsAFSEnabled)
			{
				return;
			}

			if (!logger.ExtendedMetaData.ContainsKey("AFSLogFilePath"))
			{
				return;
			}

			if (!File.Exists(logger.ExtendedMetaData["AFSLogFilePath"]))
			{
				return;
			}

			try
			{
				var messages = logger.GetMessages<MOSSummaryResultBaseMessage>();
				AFSLogger log = AFSLogger.Load(logger.ExtendedMetaData["AFSLogFilePath"]);

				if (messages.Count() > 0)
				{
					foreach (MOSSummaryResultBaseMessage message in messages)
					{
						if (message.TransferDirection == AudioTransferDirection.Downlink &&
							transferDirection == AudioTransferDirection.Downlink)
						{
							log.AddScore(message);
						}
					}
				}

				// GetDirectoryName drops the file name, so a trailing backslash is appended to
				// form a directory path.
				log.WriteDirectory(Path.GetDirectoryName(logger.FilePath) + "\\");
			}
			catch (Exception error)
			{
				LogTo.Error($"Failed to update AFS log file:", error);
			}
		}

		/// <summary>
		/// Ignores the score list; the event only marks that collection has finished.
		/// </summary>
		private void OnUplinkScores(object sender, GenericEventArgs<List<P862SummaryResultMessage>> e) => _scoresEvent.Set();

		/// <summary>
		/// Builds URL/Username/number-from-MMDD/number-from-MMDDYY-HHmmss.wav from the message's
		/// UTC timestamp, using the last two digits of the year. For alias "US", a dialled number
		/// longer than four characters keeps only its last four, so "123456" becomes "3456".
		/// Shorter numbers are kept whole.
		/// </summary>
		private static string CreateUplinkFileServerPath(MOSSummaryResultBaseMessage message, ChannelMetaData metaData, AudioServerInfo asInfo)
		{
			StringBuilder fileNameBuilder = new StringBuilder();
			var numberDialed = metaData.NumberToDial;
			if (asInfo.Alias == "US" && numberDialed.Length > 4)
			{
				numberDialed = numberDialed.Substring(numberDialed.Length - 4, 4);
			}

			fileNameBuilder.AppendFormat(@"{0}/{1}/{2}-{3}-{4}{5}/{2}-{3}-{4}{5}{6}-{7}{8}{9}.wav", asInfo.URL, asInfo.Username, numberDialed, metaData.NumberDialingFrom,
				message.TimeStampUTC.Month.ToString("00"), message.TimeStampUTC.Day.ToString("00"), message.TimeStampUTC.Year.ToString().Substring(2, 2),
				message.TimeStampUTC.Hour.ToString("00"), message.TimeStampUTC.Minute.ToString("00"), message.TimeStampUTC.Second.ToString("00"));

			return fileNameBuilder.ToString();
		}

		/// <summary>
		/// Shared log4net logger for the class, named after the type with a trailing space.
		/// </summary>
		private static ILog LogTo = LogManager.GetLogger(string.Format("{0} ", typeof(MobileAQTaskDescriptor).Name));
		/// <summary>
		/// Equality looks only at the two uplink flags and at ConnectionInfo compared with ==. Base
		/// descriptor fields are not compared. Null, or any object that is not a
		/// MobileAQTaskDescriptor, is unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is MobileAQTaskDescriptor))
			{
				return false;
			}

			var other = obj as MobileAQTaskDescriptor;

			return CollectUplinkFiles == other.CollectUplinkFiles &&
				   CollectUplinkScores == other.CollectUplinkScores &&
				   ConnectionInfo == other.ConnectionInfo;
		}
	}
}
