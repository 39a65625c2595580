/*
 * Bundles the four settings objects for telephony: hibernation, silence detection, tone detection
 * and call control.
 */
namespace Welsaro.Components.TaskFramework
{
	public class TelephonySettings
	{
		public HibernationDescriptor HibernationSettings
		{
			get;
			private set;
		}

		public SilenceDetectionDescriptor SilenceDetectionSettings
		{
			get;
			private set;
		}

		public ToneDetectionDescriptor ToneDetectionSettings
		{
			get;
			private set;
		}

		public DTMFCallControlDescriptor CallControlSettings
		{
			get;
			private set;
		}

		/// <summary>
		/// Every sub-object is created here, and the setters are private. The four properties are
		/// never null, and callers change settings by editing the objects returned.
		/// </summary>
		public TelephonySettings()
			: base()
		{
			HibernationSettings = new HibernationDescriptor();
			SilenceDetectionSettings = new SilenceDetectionDescriptor();
			ToneDetectionSettings = new ToneDetectionDescriptor();
			CallControlSettings = new DTMFCallControlDescriptor();
		}
	}
}
