/*
 * Enumerates known audio server hosts, with Other for any remaining host.
 */
namespace Welsaro.Components.AudioServer
{
	public enum AudioServerHost
	{
		Plum_US,
		Plum_UK,
		Asteria_US,
      APIVR_01,
		Other
	}
}
