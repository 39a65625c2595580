using System;

using UplinkScoreService.Data;
using UplinkScoreService.Debug;

namespace UplinkScoreService.Client
{
	/// <summary>
	/// Selects which URI segment GetScores sends: DETAILED maps to "Details" and SUMMARY to
	/// "Summary".
	/// </summary>
	public enum UplinkScoreSpec
	{
		/// <summary>
		/// Should agree with the score type passed to GetScores, since the type picks the algorithm
		/// segment but this value picks the detail segment.
		/// </summary>
		DETAILED,
		SUMMARY
	}

	#region UplinkScoreCollectionConfig Class

	/// <summary>
	/// Encapsulates the configuration required to make an Uplink Score request via the 
	/// RESTful web service endpoint
	/// </summary>
	public class UplinkScoreCollectionConfig
	{
		/// <summary>
		/// Get/Set the logical alias name for an AudioServer.
		/// </summary>
		/// <seealso cref="UplinkScoreService.Data.Topology.AudioServerConfig"/>
		/// <seealso cref="UplinkScoreService.Data.Topology.UplinkDomainConfig"/>
		public string AudioServerAlias { get; set; }

		/// <summary>
		/// Get/Set the UplinkServer.HostName value for an UplinkServer from which to collection scores.
		/// </summary>
		/// <seealso cref="UplinkScoreService.Data.Topology.UplinkServerConfig"/>
		/// <seealso cref="UplinkScoreService.Data.Topology.UplinkDomainConfig"/>
		public string UplinkHostName { get; set; }

		/// <summary>
		/// Get/Set the DNIS value.
		/// </summary>
		public string DNIS { get; set; }

		/// <summary>
		/// Get/Set the ANI value.
		/// </summary>
		public string ANI { get; set; }

		/// <summary>
		/// Get/Set the UTC start search range for which to collect scores
		/// </summary>
		public DateTime StartTimeUTC { get; set; }

		/// <summary>
		/// Get/Set the UTC end search range for which to collect scores
		/// </summary>
		public DateTime EndTimeUTC { get; set; }

		/// <summary>
		/// Get the requested <see cref="UplinkScoreSpec"/> for the request
		/// </summary>
		public UplinkScoreSpec ScoreSpec { get; private set; }

		/// <summary>
		/// ScoreSpec is fixed at construction; the other properties stay unset until assigned and
		/// are checked only when GetScores runs.
		/// </summary>
		public UplinkScoreCollectionConfig(UplinkScoreSpec scoreSpec)
		{
			ScoreSpec = scoreSpec;
		}
	}

	#endregion
}
