/*
 * Plain settings holder: an on/off flag and a threshold counted in cycles.
 */
namespace Welsaro.Components.TaskFramework
{
	public class HibernationDescriptor
	{
		public bool IsHibernationEnabled { get; set; }
		public uint HibernationThresholdCycles { get; set; }
	}
}
