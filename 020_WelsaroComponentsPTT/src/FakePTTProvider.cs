/*
 * Simulates a PTT provider with no hardware behind it. Discovery fills the inherited AllDevices
 * list with five fixed devices. Each session, call, target and PTT request runs the base
 * implementation, then reports the matching event itself through OnPTTEventRx with result code 0
 * and the current UTC time, and returns true. Target and PTT events carry the active device's
 * address, while session and call-end events carry an empty address.
 */
using log4net;
using Welsaro.Components.Messages.PTT;
using System;

namespace Welsaro.Components.PTT
{
   public class FakePTTProvider : PTTProviderBase
   {
      /// <summary>
      /// Kept below 10 so each fake address stays twelve characters: device 3 gets "001122334453".
      /// </summary>
      private const int MAX_DEVICES = 5;

      public FakePTTProvider(LogCallback loggingCallback) 
         : base(loggingCallback)
      {
      }

      public override void DiscoverDevices()
      {
         base.DiscoverDevices();
         for (int d = 0; d < MAX_DEVICES; ++d)
         {
            AllDevices.Add(new PTTDevice(
               string.Format("FakeDevice_{0}", d),
               string.Format("00112233445{0}", d),
               BT_SRVC_TYPE.NONE));
         }
         // Discovery-done is signalled only after all five devices are in AllDevices.
         OnDiscoverDevicesDone();
      }

      public override PTTBtSrvcDevice GetDeviceInfo(int index)
      {
         return AllDevices[0].DeviceStruct;
      }

      public override bool AddDeviceToSession(IPTTDevice device)
      {
         base.AddDeviceToSession(device);
         return true;
      }

      public override bool StartSession()
      {
         base.StartSession();
         // SESSION_STARTED is what marks a device's session as started, so it stands in for the
         // provider's session confirmation.
         OnPTTEventRx(0, PTTEvent.SESSION_STARTED, string.Empty, DateTime.UtcNow);
         return true;
      }

      internal override bool EndCall()
      {
         base.EndCall();
         OnPTTEventRx(0, PTTEvent.CALL_ENDED, string.Empty, DateTime.UtcNow);
         return true;
      }

      public override bool EndSession()
      {
         base.EndSession();
         OnPTTEventRx(0, PTTEvent.SESSION_ENDED, string.Empty, DateTime.UtcNow);
         return true;
      }

      internal override bool SetActiveDevice(IPTTDevice device)
      {
         base.SetActiveDevice(device);
         return true;
      }

      internal override bool SetSendSelectTarget(BT_TARGET_TYPE targetType)
      {
         // Called before ActiveDevice.Address is read for the reported event.
         CheckActiveDevice();
         base.SetSendSelectTarget(targetType);
         OnPTTEventRx(0, PTTEvent.TARGET_SELECTED, ActiveDevice.Address, DateTime.UtcNow);
         return true;
      }

      internal override bool SendPTTDown()
      {
         // Each PTT request is answered at once with its events, in the order a device needs to
         // update its flags.
         CheckActiveDevice();
         base.SendPTTDown();
         OnPTTEventRx(0, PTTEvent.PTT_DOWN, ActiveDevice.Address, DateTime.UtcNow);
         // PTT_DOWN is followed by TALK_PERMITTED so the device enters a call and a talk
         // burst.
         OnPTTEventRx(0, PTTEvent.TALK_PERMITTED, ActiveDevice.Address, DateTime.UtcNow);
         return true;
      }

      internal override bool SendPTTUp()
      {
         CheckActiveDevice();
         base.SendPTTUp();
         OnPTTEventRx(0, PTTEvent.PTT_UP, ActiveDevice.Address, DateTime.UtcNow);
         // TALK_BURST_ENDED ends the talk burst that PTT_DOWN started, but IsInCall stays set until
         // CALL_ENDED.
         OnPTTEventRx(0, PTTEvent.TALK_BURST_ENDED, ActiveDevice.Address, DateTime.UtcNow);
         return true;
      }
   }
}
