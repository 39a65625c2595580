/*
 * Carries one PTT event: its type, the sender's address, a UTC timestamp and a result code, with
 * HasError set for any nonzero code, so 0 gives false and 5 gives true.
 */
using System;
using Welsaro.Components.Messages.PTT;

namespace Welsaro.Components.PTT
{
   public class PTTEventArgs : EventArgs
   {
      public PTTEventArgs(int resultCode, PTTEvent eventType, string senderAddress, DateTime timeStampUTC)
      {
         HasError = resultCode != 0;
         ResultCode = resultCode;
         EventType = eventType;
         SenderAddress = senderAddress;
         TimeStampUTC = timeStampUTC;
      }

      public bool HasError { get; private set; }
      public int ResultCode { get; private set; }
      public PTTEvent EventType { get; private set; }
      public string SenderAddress { get; private set; }
      public DateTime TimeStampUTC { get; private set; }
   }
}
