/*
 * Clears the three QXDM view panes after an optional delay, and classifies dynamic diagnostic
 * items as error responses. IsErrorResponse matches DiagRx items' key text against
 * ErrorDiagRxResponses and passes SubsysRx items to GetSubsysV2ErrorCode, which reads a code only
 * from items whose key text is in ValidSubsysRxResponses. Per-channel folder and log-text
 * properties and a merge flag are kept here too.
 */
using log4net; //Logging
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Microsoft.CSharp.RuntimeBinder;

namespace Miroria.QXDM
{
    public partial class QxdmApplication
    {
        public void Clear(int sleeptime = 0)
        {
            LogTo.Info("Attempt to clear all QXDM views (i.e. reset the current ISF) ");
            // The default of 0 does not pause but only yields the rest of the thread's time slice.
            Thread.Sleep(sleeptime);
            _qxdm.ClearViewItems("Item view");
            _qxdm.ClearViewItems("Messages view");
            _qxdm.ClearViewItems("Log view");
        }

        public static bool IsErrorResponse(dynamic item)
        {
            var retVal = false;

            if (item != null)
            {
                // Both casts are bound at runtime, so an item without these methods throws a
                // RuntimeBinderException rather than returning false.
                var itemKeyText = (string)item.GetItemKeyText();
                var itemType = (ItemType)item.GetItemType();

                if (itemType == ItemType.DiagRx)
                {
                    retVal = ErrorDiagRxResponses.Contains(itemKeyText);
                }
                else if (itemType == ItemType.SubsysRx)
                {
                    // An unlisted SubsysRx key text yields 0, so such items count as non-errors.
                    retVal = GetSubsysV2ErrorCode(item) != 0;
                }
            }
            return retVal;
        }

        public static int GetSubsysV2ErrorCode(dynamic item)
        {
            var retVal = 0;

            if (item != null)
            {
                var itemKeyText = (string)item.GetItemKeyText();
                var itemType = (ItemType)item.GetItemType();

                if (itemType == ItemType.SubsysRx && ValidSubsysRxResponses.Contains(itemKeyText))
                {
                    // The dynamic result is converted to int at runtime.
                    retVal = item.GetItemFieldValue(6, 32, 32, true);
                }
            }
            return retVal;
        }

        public string Channel1Folder { get; set; }
        public string Channel2Folder { get; set; }
        public string Channel3Folder { get; set; }
        public string Channel4Folder { get; set; }
        public string Channel5Folder { get; set; }
        public string Channel6Folder { get; set; }
        public string DumpFolder { get; set; }

        /// <summary>
        /// The private setter lets callers read the flag but not change it.
        /// </summary>
        public bool MergingInProgress { get; private set; }

        public string Channel1LogText { get; set; }
        public string Channel2LogText { get; set; }
        public string Channel3LogText { get; set; }
        public string Channel4LogText { get; set; }
        public string Channel5LogText { get; set; }
        public string Channel6LogText { get; set; }
    }
}
