/*
 * Represents one PTT device and keeps its call, talk and session flags in step with events from a
 * shared PTTProvider. A device built from a provider struct subscribes to the provider's
 * PTTEventRx. It drops events whose sender address differs from its own, updates its flags from
 * error-free events and re-raises each matching event to its own listeners. Request methods first
 * make the device active through the provider, then forward the PTT, target or call-end request.
 */
using Welsaro.Components.Messages.PTT;
using Miroria.Components.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Welsaro.Components.PTT
{
   public class PTTDevice : IPTTDevice
   {
      PTTProvider _provider;

      protected ILog LogTo { get; private set; }

      public PTTDevice()
      {
         // GetType() yields the runtime type, so a subclass logs under its own name.
         LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
      }

      public PTTDevice(PTTProvider pttProvider, PTTBtSrvcDevice deviceStruct)
         : this()
      {
         _provider = pttProvider;
         // Only this constructor subscribes; a device made from name, address and role receives no
         // provider events.
         _provider.PTTEventRx += OnProviderPTTEventRx;
         DeviceStruct = deviceStruct;
         // StoreProperties must run after DeviceStruct is set, since it derives Name, Address and
         // DeviceRole from it.
         StoreProperties();
      }

      internal PTTDevice(string name, string address, BT_SRVC_TYPE role)
         : this()
      {
         Name = name;
         Address = address;
         DeviceRole = role;
      }

      #region PROPERTIES
      public event EventHandler<PTTEventArgs> PTTEventRx;
      public string Name { get; private set; }
      public string Address { get; private set; }
      public BT_SRVC_TYPE DeviceRole { get; private set; }
      public PTTBtSrvcDevice DeviceStruct { get; private set; }

      public bool IsInCall { get; private set; }
      public bool IsPTTDown { get; private set; }
      public bool IsInTalkBurst { get; private set; }

      public bool IsActiveDevice { get; internal set; }
      public bool IsSessionStarted { get; internal set; }
      #endregion

      public bool SetAsActiveDevice()
      {
         // Already active: nothing is sent to the provider and success is reported.
         if (IsActiveDevice)
            return true;
         return _provider.SetActiveDevice(this);
      }

      public bool RequestEndCall()
      {
         // Not being in a call counts as success and returns true without contacting the provider.
         if (!IsInCall)
         {
            LogTo.Info("Device not in call");
            return true;
         }
         if (!SetAsActiveDevice())
            return false;
         return _provider.EndCall();
      }

      public bool RequestPTTDown()
      {
         if (IsPTTDown)
            return true;
         if (!SetAsActiveDevice())
            return false;
         bool result = _provider.SendPTTDown();
         // The down state follows the request's result here, without waiting for the provider's
         // PTT_DOWN event.
         IsPTTDown = result;
         return result;
      }

      public bool RequestPTTUp()
      {
         if (!IsPTTDown)
            return true;
         if (!SetAsActiveDevice())
            return false;
         bool result = _provider.SendPTTUp();
         // A successful up request clears IsPTTDown; a failed one leaves it true.
         IsPTTDown = !result;
         return result;
      }

      public bool SetTarget(BT_TARGET_TYPE targetType)
      {
         // While in a call no target is sent; a local TARGET_SELECTED event is raised so listeners
         // still see one.
         if (IsInCall)
         {
            OnPTTEvent(0, PTTEvent.TARGET_SELECTED, SharedCompnentInfo.Instance.NomadDateTimeUtc);
            return true;
         }
         if (!SetAsActiveDevice())
            return false;
         return _provider.SetSendSelectTarget(targetType);
      }

      public bool RemoveFromSession()
      {
         // The flags below are reset whatever the provider returns, so local state shows the
         // device out of session even if removal failed.
         bool result = _provider.RemoteDeviceFromSession(this);
         IsSessionStarted = false;
         IsInCall = false;
         IsActiveDevice = false;
         IsInTalkBurst = false;
         IsPTTDown = false;
         return result;
      }

      public void UpdateRole(BT_SRVC_TYPE newRole)
      {
         // A new PTTBtSrvcDevice with the same address and name keeps DeviceStruct.Role, which
         // ToString reports, equal to DeviceRole; Name and Address are not recomputed.
         PTTBtSrvcDevice temp = new PTTBtSrvcDevice()
         {
            Address = DeviceStruct.Address,
            Name = DeviceStruct.Name,
            Role = newRole,
         };
         DeviceStruct = temp;
         DeviceRole = newRole;
      }

      public override string ToString()
      {
         return string.Format("{0}, {1}, {2}", Name, Address, Enum.GetName(typeof(BT_SRVC_TYPE), DeviceStruct.Role));
      }

      #region Helper Functions
      private void StoreProperties()
      {
         DeviceRole = DeviceStruct.Role;
         // Address is the numeric struct address in hex with no padding, so 0x00AB becomes "AB";
         // the provider-event filter compares against this string.
         Address = DeviceStruct.Address.ToString("X").ToUpper();

         // Copying stops at the first NUL, then whitespace is trimmed, so a buffer holding "ABC
         // \0\0" yields "ABC".
         List<char> nameChars = new List<char>();
         for (int nameIdx = 0; nameIdx < DeviceStruct.Name.Length; ++nameIdx)
         {
            if (DeviceStruct.Name[nameIdx] == '\0')
               break;
            nameChars.Add(Convert.ToChar(DeviceStruct.Name[nameIdx]));
         }
         string deviceName = new string(nameChars.ToArray());
         Name = deviceName.Trim();
      }

      private void UpdateCurrentState(PTTEventArgs e)
      {
         // Events with a nonzero result code still reach listeners but leave every flag unchanged.
         if (e.HasError)
            return;

         switch(e.EventType)
         {
            case PTTEvent.CALL_ENDED:
               IsPTTDown = false;
               IsInCall = false;
               IsInTalkBurst = false;
               break;

            case PTTEvent.PTT_DOWN:
               IsPTTDown = true;
               break;

            case PTTEvent.PTT_UP:
               IsPTTDown = false;
               break;

            case PTTEvent.TALK_BURST_ENDED:
               IsInTalkBurst = false;
               break;

            // Both TALK_PERMITTED and TARGET_FIRST_PKT_RCVD put the device in a call and a talk
            // burst.
            case PTTEvent.TALK_PERMITTED:
               IsInCall = true;
               IsInTalkBurst = true;
               break;

            case PTTEvent.TARGET_FIRST_PKT_RCVD:
               IsInCall = true;
               IsInTalkBurst = true;
               break;

            // IsInCall is not cleared here; only CALL_ENDED or RemoveFromSession clear it.
            case PTTEvent.SESSION_ENDED:
               IsSessionStarted = false;
               IsPTTDown = false;
               IsInTalkBurst = false;
               break;

            case PTTEvent.SESSION_STARTED:
               IsSessionStarted = true;
               break;
         }
      }

      private void OnPTTEvent(int resultCode, PTTEvent pttEvent, DateTime timeStampUTC)
      {
         OnPTTEvent(new PTTEventArgs(resultCode, pttEvent, Address, timeStampUTC));
      }

      private void OnPTTEvent(PTTEventArgs e)
      {
         // Copying the delegate to a local keeps the null check and the call on the same handler
         // list even if a handler unsubscribes in between.
         EventHandler<PTTEventArgs> updateUI = PTTEventRx;
         if (updateUI != null)
            updateUI(this, e);
      }
      #endregion

      private void OnProviderPTTEventRx(object sender, PTTEventArgs e)
      {
         // the provider reports events for all devices,
         // but this object's events should only contain its own BT address
         if (e.SenderAddress.ToUpper() != Address.ToUpper())
            return;
         // Flags are updated before listeners run, so handlers read the state as of this event.
         UpdateCurrentState(e);
         OnPTTEvent(e);
      }
   }
}
