/*
 * Provides a process-wide USB change watcher. A lazily created singleton subscribes to WMI
 * instance events for Win32_USBControllerDevice and raises InstanceCreationEvent or
 * InstanceDeletionEvent with the WMI event object. StartUSBEventDetection must be called before
 * any events arrive, and StopUSBEventDetection detaches and disposes the watcher. A static helper
 * checks whether a device identifier's USB device is still present by matching its path against
 * the system's PnP device IDs.
 */
using System;
using System.Management;
using System.Text.RegularExpressions;

namespace Miroria.Components.Hardware.Source
{
    public class NomadUSBEventDetection
    {
        #region Fields
        public delegate void USBEventDelegate(ManagementBaseObject managementBaseObject);
        public event USBEventDelegate InstanceCreationEvent;
        public event USBEventDelegate InstanceDeletionEvent;
        /// <summary>
        /// volatile so that a thread reading instance outside the lock sees a fully constructed
        /// object once the field is non-null.
        /// </summary>
        private static volatile NomadUSBEventDetection instance;
        private static object syncRoot = new Object();
        private ManagementEventWatcher w;
        #endregion

        #region Singleton

        private NomadUSBEventDetection() { }

        public static NomadUSBEventDetection Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock after creation, and the
                // inner check stops two threads that both saw null from creating two instances.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new NomadUSBEventDetection();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true once the watcher is running; any exception during setup calls
        /// StopUSBEventDetection and the method reports false.
        /// </summary>
        public bool StartUSBEventDetection()
        {
            try
            {
                var wqeQuery = new WqlEventQuery();
                wqeQuery.EventClassName = "__InstanceOperationEvent";
                wqeQuery.WithinInterval = new TimeSpan(0, 0, 3);
                wqeQuery.Condition = @"TargetInstance ISA 'Win32_USBControllerDevice' ";
                w = new ManagementEventWatcher(wqeQuery);
                w.EventArrived += UsbEventArrived;
                w.Start();

                return true;
            }
            catch (Exception)
            {
                StopUSBEventDetection();
                return false;
            }
        }

        public void StopUSBEventDetection()
        {
            // Needs a watcher created by StartUSBEventDetection, since w is used without a null
            // check; it is stopped before the handler is removed.
            w.Stop();
            w.EventArrived -= UsbEventArrived;
            w.Dispose();
        }

        #endregion

        #region Event Arrival Handling

        /// <summary>
        /// This handles the USB events.
        /// </summary>
        /// <param name="sender">The source of this event.</param>
        /// <param name="e"> The argument for this event.</param>
        private void UsbEventArrived(object sender, EventArrivedEventArgs e)
        {
            // The handler is copied to a local before it is invoked, so an unsubscribe on another
            // thread between the null check and the call cannot leave a null delegate.
            USBEventDelegate instance = null;
            // Check for devices that have been added / removed
            switch (e.NewEvent.ClassPath.ClassName)
            {
                case "__InstanceCreationEvent":
                    // Device was plugged in
                    instance = InstanceCreationEvent;
                    break;
                case "__InstanceDeletionEvent":
                    // Device was removed
                    instance = InstanceDeletionEvent;
                    break;
            }

            // Modification events, which the __InstanceOperationEvent query also delivers, leave
            // instance null and raise nothing.
            instance?.Invoke(e.NewEvent);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Same lookup as the landline device's check: the path is rewritten to a
        /// USB\VID_&amp;PID_\serial ID and compared against the DeviceID of every USB-attached
        /// device, and no match or an unparsable path returns false.
        /// </summary>
        public static bool IsWelsaroDeviceConnected(DeviceIdentifier welsaroDeviceIdentifier)
        {
            try
            {
                Regex r = new Regex(@"usb#vid_(.{4})&pid_(.{4})#(.+)#\{(.*)\}");
                var m = r.Match(welsaroDeviceIdentifier.DevicePath);
                var targetDeviceId = string.Empty;

                if (m.Success)
                {
                    var vid = m.Groups[1];
                    var pid = m.Groups[2];
                    var sn = m.Groups[3];
                    targetDeviceId = $@"USB\VID_{vid}&PID_{pid}\{sn}".ToUpper();
                    var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_USBControllerDevice");

                    foreach (ManagementObject queryObj in (searcher.Get()))
                    {
                        // Errors on a single entry are printed and skipped; only a
                        // ManagementException from outside this loop body is rethrown.
                        try
                        {
                            using (var prop = new ManagementObject(queryObj["Dependent"].ToString()))
                            {
                                prop.Get();

                                if (prop.Properties.Count == 0)
                                {
                                    Console.WriteLine("No further device properties, device removed?");
                                }

                                if (prop.Properties["DeviceID"].Value.ToString().ToUpper().Equals(targetDeviceId))
                                {
                                    return true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                }
            }
            catch (ManagementException err)
            {
                throw err;
            }

            return false;
        }
        #endregion
    }
}
