/*
 * Turns the class's observable connection operations into blocking calls: each one runs on
 * Scheduler.Immediate and blocks on the result with Wait. Connect, Disconnect, Save and
 * SendRequest catch every exception, log a warning and return false, null or nothing.
 * LoadConfiguration and SaveConfiguration log an error and rethrow. Quit is the teardown path: it
 * disconnects if still connected, asks the application to quit, then releases whichever held
 * references are COM objects and clears those fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Humanizer;
using log4net;

namespace Miroria.QXDM
{
    public partial class QxdmApplication
    {
        public void Quit()
        {
            if (_qxdm == null)
            {
                return;
				
            }
            // Disconnect runs before QuitApplication, while the application object is still held.
            if (Connected)
            {
                this.Disconnect();
            }

            this._qxdm.QuitApplication();
            // Nulling the field after release makes a repeated Quit return at the first check.
            if (!(this._qxdm == null || Marshal.IsComObject(this._qxdm) == false))
            {
                Marshal.ReleaseComObject(this._qxdm);
                this._qxdm = null;
            }
            
            // The second COM reference is released on its own and is skipped when null or not a
            // COM object.
            if (this._qxdm2 == null || !Marshal.IsComObject(this._qxdm2))
            {
                return;
            }
            Marshal.ReleaseComObject(this._qxdm2);
            this._qxdm2 = null;
        }

        public Boolean Connect(short port, int connectionCheckAttempts = 5, CancellationTokenSource cancellation = null)
        {
            try
            {
                // Wait returns the last value the sequence produces and throws if the sequence
                // errors or ends empty, so any such case becomes false here.
                return (ConnectAsObservable(port, connectionCheckAttempts, null, Scheduler.Immediate, cancellation).Wait());
            }
            catch (Exception e)
            {
                LogTo.Warn(" Connection failed: " + e.Message);
                return false;
            }
        }

        public Boolean Disconnect(QxdmApplication qxdm)
        {
            try
            {
                // This overload replaces _qxdm with the given object, then disconnects with five
                // checks and no cancellation.
                _qxdm = qxdm;
                const int connectionCheckAttempts = 5;
                const CancellationTokenSource cancellation = null;
                return (DisconnectAsObservable(connectionCheckAttempts, null,
                    Scheduler.Immediate, cancellation ).Wait());
            }
            catch (Exception)
            {
                LogTo.Warn("Disconnect failed");
                return false;
            }
        }

        public Boolean Disconnect(int connectionCheckAttempts = 5, CancellationTokenSource cancellation = null)
        {
            try
            {
                return (DisconnectAsObservable(connectionCheckAttempts, null,
                    Scheduler.Immediate, cancellation).Wait());
            }
            catch (Exception)
            {
                LogTo.Warn("Disconnect failed");
                return false;
            }
        }

        public void Save(String path)
        {
            try
            {
                (SaveAsObservable(path, null, Scheduler.Immediate, null)).Wait();
            }
            catch (Exception)
            {
                // Save failures are only logged, so the caller gets no signal that the file was
                // not written.
                LogTo.WarnFormat("Failed to save file {0}", path);
            }
        }

        public void LoadConfiguration(String path, Boolean visible = false)
        {
            try
            {
                // The checks throw inside the try, so the catch logs them before rethrowing them
                // to the caller.
                if(string.IsNullOrEmpty(path))
                {
                    throw new ArgumentNullException("Invalid file path.");
                }
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException();
                }
                LogTo.Info("Sending Log mask, Path:" + path);

                (LoadConfigurationAsObservable(path, visible, null, Scheduler.Immediate, null)).Wait();
            }
            catch (Exception e)
            {
                LogTo.Error("Failed to load configuration" + path, e);
                throw;
            }
        }

        public void SaveConfiguration(String path)
        {
            try
            {
                if(string.IsNullOrEmpty(path))
                {
                    throw new ArgumentNullException("Invalid file path.");
                }

                // This call goes to _qxdm directly rather than through an observable, so a null
                // _qxdm raises an exception that is logged and rethrown.
                _qxdm.SaveConfig(path);
            }
            catch (Exception)
            {
                LogTo.ErrorFormat("Failed to load configuration {0}", path);
                throw;
            }
        }

        public Object SendRequest(String request, String args = null, TimeSpan? timeout = null)
        {
            try
            {
                return (SendRequestAsObservable(request, args, timeout, Scheduler.Immediate, null)).Wait();
            }
            catch (Exception)
            {
                // Any failure yields null after this warning.
                LogTo.WarnFormat("Unable to schedule {0} with {1}", request, args);
                return null;
            }
        }

        public IEnumerable<int> EnableInterfaces(IEnumerable<int> interfaceIds)
        {
            // ToEnumerable is lazy, so nothing runs until the caller enumerates, and any error
            // surfaces then, uncaught by this method.
            return (EnableInterfacesAsObservable(interfaceIds, null, Scheduler.Immediate, null).ToEnumerable());
        }
    }
}
