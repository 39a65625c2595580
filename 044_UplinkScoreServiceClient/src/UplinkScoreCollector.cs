/*
 * Fetches P862 or P863 quality scores from an Uplink score service with an HTTP GET and returns
 * them as a List<T>. GetScores validates the config, takes the algorithm path segment from T and
 * the detail segment from ScoreSpec, builds the REST URI, and reads the XML body through
 * ScoreDeserializer. Validation and request failures are logged and give an empty list rather than
 * an exception, so callers cannot tell an empty result from an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

using UplinkScoreService.Data;
using UplinkScoreService.Data.Exceptions;
using UplinkScoreService.Debug;

namespace UplinkScoreService.Client
{
	public static class UplinkScoreCollector
	{
		public static List<T> GetScores<T>(UplinkScoreCollectionConfig config)
		{
			// Starts empty so that an early return after failed validation, and a failed request,
			// both give an empty list.
			List<T> scores = new List<T>();
			try
			{
				ValidateConfig(config);
			}
			catch (Exception ex)
			{
				DebugConsole.LogException(typeof(UplinkScoreCollector), ex);
				return scores;
			}

			string uplinkHostName	= config.UplinkHostName;
			// Gives an empty algorithm segment when T is none of the four score types, which
			// leaves an empty path segment in the URI.
			string algorithm		= GetAlgorithmString(typeof(T));
			string detailLevel		= GetDetailLevel(config);

			// For the US alias only the last four DNIS digits are kept, e.g. 18005551234 becomes
			// 1234; this changes the caller's config object.
			if (config.AudioServerAlias == "US" && config.DNIS.Length > 4)
			{
				// Ugly hack to convert Uplink US region back to backward compatible behavior
				config.DNIS = config.DNIS.Substring(config.DNIS.Length - 4, 4);
			}
			// Start and end times go in as the signed 64-bit DateTime.ToBinary form, which packs
			// ticks together with Kind.
			string uri = string.Format(	"http://{0}/UplinkScoreService/ScoreService.svc/{1}/{2}/{3}/{4}/{5}/{6}", 
										uplinkHostName, 
										algorithm,
										detailLevel,
										config.DNIS,
										config.ANI,
										config.StartTimeUTC.ToBinary(), 
										config.EndTimeUTC.ToBinary());

			DebugConsole.Writeline(typeof(UplinkScoreCollector), LogLevel.INFO, string.Format("{0} {1} uplink request: {2}", algorithm, detailLevel, uri));

			try
			{
				WebRequest request = HttpWebRequest.Create(uri);
				request.Method = "GET";

				HttpWebResponse response = request.GetResponse() as HttpWebResponse;
				if (response.StatusCode == HttpStatusCode.OK)
				{
					using (Stream responseStream = response.GetResponseStream())
					{
						scores = ScoreDeserializer.DeserializeXmlStream<T>(responseStream);
					}
				}
				else
				{
					DebugConsole.Writeline(typeof(UplinkScoreCollector), LogLevel.INFO, "Request response not OK: " + response.StatusCode);
				}
			}
			catch (Exception e)
			{
				DebugConsole.LogException(typeof(UplinkScoreCollector), e); 
			}

			// Guards against a null deserialization result so the count log below and callers get
			// a list.
			if (scores == null)
			{
				scores = new List<T>();
			}

			DebugConsole.Writeline(typeof(UplinkScoreCollector), LogLevel.DEBUG, string.Format("Found {0} uplink scores", scores.Count));
			return scores;
		}

		#region Static Utility Methods

		private static void ValidateConfig(UplinkScoreCollectionConfig config)
		{
			if (String.IsNullOrEmpty(config.AudioServerAlias))
			{
				throw new UplinkConfigException("AudioServerAlias cannot be empty");
			}

			if (String.IsNullOrEmpty(config.UplinkHostName))
			{
				throw new UplinkConfigException("UplinkHostName cannot be empty");
			}

			if (config.EndTimeUTC < config.StartTimeUTC)
			{
				throw new UplinkConfigException("EndTimeUTC must be < StartTimeUTC");
			}
		}

		private static string GetDetailLevel(UplinkScoreCollectionConfig config)
		{
			string detailLevel = string.Empty;
			switch (config.ScoreSpec)
			{
				case UplinkScoreSpec.DETAILED:
					{
						detailLevel = "Details";
						break;
					}
				case UplinkScoreSpec.SUMMARY:
					{
						detailLevel = "Summary";
						break;
					}
			}

			return detailLevel;
		}

		private static string GetAlgorithmString(Type type)
		{
			string algorithm = string.Empty;

			if (type == typeof(DetailP862Score)	|| 
				type == typeof(SummaryP862Score))
			{
				algorithm = "P862";
			}
			else if (type == typeof(DetailP863Score) || 
					type == typeof(SummaryP863Score))
			{
				algorithm = "P863";
			}

			return algorithm;
		}

		#endregion
	}
}
