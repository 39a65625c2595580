/*
 * Queues uplink audio messages per channel and fetches their scores from the data service in one
 * batched call. AddMessageToGet files each message under the channel whose logical index matches
 * its header. DownloadThread then builds one time range per channel with pending messages and
 * calls GetUplinkScores. It turns each score whose timestamp equals a queued message into a
 * P862SummaryResultMessage, removes the matched messages and raises OnUplinkScores. The static
 * ClientLock guards every channel queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

 using log4net;

using Newtonsoft.Json;

using Welsaro.Components.Messages;
using Welsaro.Components.OLSClient.WelsaroOLS;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Devices;

using Miroria.Components.Shared;

namespace Welsaro.Components.OLSClient {
	public class UplinkScoreCollector {
		protected ILog LogTo { get; private set; }
		private const int REQUEST_TIMEOUT_MS = 8000;
		/// <summary>
		/// Being static, this one lock is shared by every collector instance; it is held while
		/// queues change but not during the service call.
		/// </summary>
		private static object ClientLock = new object();
		private string _audioServerAlias;
		private List<UplinkScoreChannel> _channels;
		private MuseDataServiceClient _client;
		private List<MOSSummaryResultBaseMessage> _messagesToGet;
		private const string UPLINK_HOST_STRING = "http://203.0.113.10/uplinkdataservice/uplinkscores.svc";
		public event EventHandler<GenericEventArgs<List<P862SummaryResultMessage>>> OnUplinkScores;

		/// <summary>
		///     Constructor that sets the audio server alias and creates the client to be used for requests.
		/// </summary>
		public UplinkScoreCollector(List<ChannelMetaData> channels, string audioServerAlias) {
			LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
			// A failure here is swallowed and leaves _client null, and DownloadThread then creates
			// the client before its first request.
			try {
				_client = new MuseDataServiceClient();
			} catch {
			}

			_channels = new List<UplinkScoreChannel>();
			foreach (var channel in channels) {
				_channels.Add(new UplinkScoreChannel(channel));
			}

			_messagesToGet = new List<MOSSummaryResultBaseMessage>();
			_audioServerAlias = audioServerAlias;
		}

		/// <summary>
		///     Add a uplink Message to the list of messages
		/// </summary>
		/// <param name="message"></param>
		/// <param name="removeOldMessages"></param>
		public void AddMessageToGet(MOSSummaryResultBaseMessage message, bool removeOldMessages) {

			// A message without a header can't be routed and is dropped silently, as is one whose
			// channel index matches no channel.
			if (message == null || message.Header == null) {
				return;
			}

			var channel = _channels.FirstOrDefault(c => c.LogicalChannelIndex == message.Header.ChannelIndex);
			if (channel == null) {
				return;
			}

			lock (ClientLock) {
				channel.MessagesToGet.Add(message);

				//remove old messages from the list that have failed to get a score
				if (removeOldMessages) {
					// The cutoff runs after the add, so a message stamped 6 minutes before
					// NomadDateTimeUtc is removed at once, while one stamped 4 minutes before
					// stays.
					var timeNow = SharedCompnentInfo.Instance.NomadDateTimeUtc;
					var messageToRemove = new List<MOSSummaryResultBaseMessage>();
					foreach (var m in channel.MessagesToGet) {
						if (timeNow.Subtract(m.TimeStampUTC) > TimeSpan.FromMinutes(5)) {
							messageToRemove.Add(m);
						}
					}

					foreach (var m in messageToRemove) {
						if (channel.MessagesToGet.Contains(m))
							channel.MessagesToGet.Remove(m);
					}
			}
			}
		}

		public void AddMessagesToGet(IEnumerable<MOSSummaryResultBaseMessage> messages, bool removeOldMessages) {
			foreach (var message in messages) {
				AddMessageToGet(message, removeOldMessages);
			}
		}

		/// <summary>
		/// Returns at once; any results arrive later through OnUplinkScores on the pool thread.
		/// </summary>
		public void DownloadScores() {
			ThreadPools.QueueUserWorkItem(DownloadThread);
		}

		private void DownloadThread(object data) {
			List<P862SummaryResultMessage> results = new List<P862SummaryResultMessage>();

			try {
				// create the client
				if (_client == null) {
					_client = new MuseDataServiceClient();
				}

				var requestedChannels = new List<UplinkScoreChannel>();
				ScoreRange[] ranges;
				lock (ClientLock) {
					// Sized to the channels that have pending messages: 3 channels with 2
					// non-empty queues give two ranges, and slot k here describes the same channel
					// as requestedChannels[k].
					ranges = new ScoreRange[_channels.Count(c => c.MessagesToGet.Count > 0)];
					for (int i = 0; i < _channels.Count; i++) {
						var channel = _channels[i];
						if (channel.MessagesToGet.Count > 0 && requestedChannels.Count < ranges.Length) {
							var range = new ScoreRange();
							range.ANI = channel.ANI;
							range.DNIS = channel.DNIS;
							// Start and end come from the first and last queued messages in
							// insertion order, since the list is not sorted here.
							range.StartTime = channel.MessagesToGet[0].TimeStampUTC;
							range.EndTime = channel.MessagesToGet[channel.MessagesToGet.Count - 1].TimeStampUTC;

							// log the range used in the request
							LogTo.InfoFormat("Requesting uplink scores from OLS: {0},{1},{2},{3}", range.ANI, range.DNIS, range.StartTime, range.EndTime);
							ranges[requestedChannels.Count] = range;
							requestedChannels.Add(channel);
						}
				}
				}

				// call the client
				PesqScore[][] resultList = _client.GetUplinkScores(ranges, _audioServerAlias);
				// A null response ends the download without raising OnUplinkScores and leaves
				// every queue as it was.
				if (resultList == null) {
					LogTo.Error("Uplink score request failed");
					return;
				}

				int numFound = 0;
				lock (ClientLock) {
					for (int i = 0; i < resultList.Length; i++) {
						if (resultList[i] != null) {
							// track the messages/scores
							List<MOSSummaryResultBaseMessage> foundMessages = new List<MOSSummaryResultBaseMessage>();
							// Response slot i is paired with the i-th requested channel, and slots
							// beyond the requested channels are ignored.
							var channel = i < requestedChannels.Count ? requestedChannels[i] : null;
							if (channel != null) {
								foreach (var pesqScore in resultList[i]) {
									numFound++;
									foreach (var message in channel.MessagesToGet) {
										// Scores match only on exact timestamp equality, so a
										// score equal to several queued messages yields one result
										// for each.
										if (pesqScore.TimeStamp == message.TimeStampUTC) {
											// create a P862SummaryResultMessage from the data returned
											AudioClassification classification = AudioClassification.Normal;
											// A MOS of -1 marks Error and 0 marks NA, while any
											// other value, such as 3.2, stays Normal.
											if (pesqScore.MOS == -1f)
											{
												classification = AudioClassification.Error;
											} else if (pesqScore.MOS == 0f)
											{
												classification = AudioClassification.NA;
											}

											var newResult = new P862SummaryResultMessage(message.Header, message.CycleNumber, pesqScore.TimeStamp, AudioTransferDirection.Uplink, pesqScore.MOS, pesqScore.InsertionGain, message.HardwareAudioLevel, pesqScore.FileName, classification, 0);

											results.Add(newResult);

											// track the messages for removal
											foundMessages.Add(message);
										}
									}
								}

								// Removal waits until the loops finish because the queue can't
								// change while it is enumerated; unmatched messages stay queued
								// for a later download.
								foreach (var message in foundMessages) {
									if (channel.MessagesToGet.Contains(message))
										channel.MessagesToGet.Remove(message);
								}
							}
						}
				}
				}

				LogTo.InfoFormat("Uplink scores request completed successfully with {0} scores returned", numFound);

				OnGotUplinkScores(results);
			} catch (Exception ex) {
				LogTo.Error("Failed to download uplink scores", ex);
				// Any exception aborts and discards the client so the next download builds a new
				// one, and no event is raised for this attempt.
				if (_client != null) {
					_client.Abort();
					_client = null;
				}
			}
		}

		/// <summary>
		/// Raises OnUplinkScores only when it has subscribers, possibly with an empty list;
		/// otherwise the results are discarded.
		/// </summary>
		private void OnGotUplinkScores(List<P862SummaryResultMessage> newScores) {
			var handler = OnUplinkScores;
			if (handler != null) {
				handler(this, new GenericEventArgs<List<P862SummaryResultMessage>>(newScores));
			}
		}
	}
}
