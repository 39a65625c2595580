/*
 * Drives one audio channel's status LED from channel events, external state calls and a blink
 * timer. Channel property changes and AudioChannelPropertyChanged update a cached enabled flag and
 * interface, and ExecuteStatefullness maps them to a transition. ExecuteTransition moves the
 * ChannelState and calls the host-supplied Enable/Disable actions, and every color change goes out
 * through SetLEDColor. Bluetooth device states and call control states choose steady or blinking
 * colors. Overdrive temporarily forces red and then restores the saved color and blinking. The
 * action properties must be assigned before any transition runs, because they are invoked without
 * null checks.
 */
namespace Miroria.Components.Hardware.Source
{
    #region namespaces

    using System;
    using log4net;
    using Welsaro.Components.Messages;
    using Welsaro.Components.TaskFramework.Devices;
    using Miroria.Components.Hardware.Interfaces;
    using Timer = System.Timers.Timer;
    #endregion namespaces

    public class ChannelLEDController : IDisposable
    {
        // ----------------------------------------------------
        #region private members

        private readonly ILog _log;

        // BT Blink Rates (in milliseconds)
        private LEDColor _ledColorWas;
        /// <summary>
        /// Saved by the overdrive handler when overdrive starts, so the color and blinking can be
        /// restored when it ends.
        /// </summary>
        private bool _timerWasRunning;

        /// <summary>
        /// Timer intervals in milliseconds, used for half a blink cycle each: SlowBlink 300 gives
        /// 300 ms on and 300 ms off.
        /// </summary>
        private const int FastBlink = 150;
        private const int SlowBlink = 300;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so SetLEDColor can be called
        /// from that thread while blinking.
        /// </summary>
        private readonly Timer _flashingTimer;
        /// <summary>
        /// The color shown at the last tick, which is either Dark or _flashingLEDColor.
        /// </summary>
        private LEDColor _currentFlashingLEDColor;
        /// <summary>
        /// Kept after the timer stops, so the overdrive handler can restart blinking at the same
        /// rate.
        /// </summary>
        private int _delay;
        private LEDColor _flashingLEDColor;
        /// <summary>
        /// Last color sent out; the LEDColor setter compares against it to skip repeated sends.
        /// </summary>
        private LEDColor _ledColor;

        /// <summary>
        /// Starts at Disabled because that is the enum's first member and therefore the field's
        /// default value.
        /// </summary>
        private ChannelState _state;
        // ReSharper disable NotAccessedField.Local
        private bool _timerIsRunning;
        // ReSharper restore NotAccessedField.Local

        // saved values to determine when to restart the statefulness
        private bool _isChannelEnabled;
        /// <summary>
        /// Cached copy of the channel's interface; comparing against it lets repeated notifications
        /// with an unchanged value be ignored.
        /// </summary>
        private AudioInterface _selectedInterface;

        #endregion privatemembers

        #region Public Members

        /// <summary>
        ///     Which parameters are needed for each channel?
        /// </summary>
        public ChannelLEDController(IAudioChannel audioChannel, Action<int> setLEDColor)
        {
            // The audio channel is not checked here, but a null channel throws when its
            // ChannelIndex is read for the logger name.
            if (setLEDColor == null)
            {
                throw new NullReferenceException("Action cannot be null!");
            }

            // The logger name includes the channel index, so log lines from several controllers
            // can be told apart.
            _log = LogManager.GetLogger(string.Format("{0} {1}", GetType().Name, audioChannel.ChannelIndex));

            AudioChannel = audioChannel;
            SetLEDColor = setLEDColor;

            // HW side will notify me when the audio Channel has changed it's state
            audioChannel.PropertyChanged += audioChannel_PropertyChanged;

            // ovederive is relevant for all audioChannels
            audioChannel.Overdrive += AudioChannelOnOverdrive;

            // Setup the LED Flashing timer

            _flashingTimer = new Timer();
            // AutoReset is left at its default of true, so Elapsed keeps firing until Stop is
            // called.
            _flashingTimer.Elapsed += LEDTimerElapsed;

            // Default state is always Disabled
            State = ChannelState.Disabled;

            // The cache is seeded from the channel, so only later changes count as transitions.
            _isChannelEnabled = audioChannel.IsEnabled;
            _selectedInterface = AudioChannel.HardwareAudioInterface;
        }

        public IAudioChannel AudioChannel { get; private set; }

        public Action<int> SetLEDColor { get; private set; }

        public ChannelState State
        {
            get { return _state; }

            private set
            {
                // Equal values return early, so repeated sets log nothing; the constructor's
                // Disabled assignment is one of these.
                if (_state == value)
                {
                    return;
                }
                _state = value;
                _log.DebugFormat("Channel state: {0}", _state);
            }
        }

        public LEDColor LEDColor
        {
            get { return _ledColor; }
            private set
            {
                // SetLEDColor is only called on a real change, receiving the enum value cast to
                // int.
                if (_ledColor == value)
                {
                    return;
                }
                _ledColor = value;
                SetLEDColor((int) _ledColor);
            }
        }

        public Action EnableNarrowband { get; set; }

        public Action EnabledWideband { get; set; }

        public Action EnabledBluetooth { get; set; }

        public Action DisableBluetooth { get; set; }

        public BluetoothDeviceState BluetoothDeviceState { get; private set; }

        /// <summary>
        /// True only while the controller is in Bluetooth state and the last reported device state
        /// is anything other than NOT_AVAILABLE.
        /// </summary>
        public bool BtCommandsOk { get { return State == ChannelState.Bluetooth && BluetoothDeviceState != BluetoothDeviceState.NOT_AVAILABLE; } }

        public void Dispose()
        {
            if (_flashingTimer != null)
            {
                // The timer is stopped before it is disposed, so no further ticks are started.
                _flashingTimer.Stop();
                _flashingTimer.Dispose();
            }
        }

        /// <summary>
        /// BT support ->
        /// Start the LED Timer
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="ledColor"></param>
        private void RunLEDTimer(int delay, LEDColor ledColor)
        {
            // The rate is stored for a later restart by the overdrive handler.
            _delay = delay;
            // The timer is stopped first so that the new interval and color apply from a fresh
            // start.
            _flashingTimer.Stop();
            _flashingTimer.Interval = delay;
            _flashingLEDColor = ledColor;
            // Starting from Dark makes the first tick show the flashing color. For example, with
            // Cyan at 300 ms the LED goes Cyan at 300 ms and Dark at 600 ms.
            _currentFlashingLEDColor = LEDColor.Dark;
            _flashingTimer.Start();
            _timerIsRunning = true;
        }

        private void LEDTimerElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            // Toggles between Dark and the flashing color. The setter then sends only the changed
            // value.
            _currentFlashingLEDColor = (_currentFlashingLEDColor == _flashingLEDColor) ? LEDColor.Dark : _flashingLEDColor;
            LEDColor = _currentFlashingLEDColor;
        }

        /// <summary>
        /// BT support ->
        /// Stop the timer and show the set state
        /// </summary>
        public void StopLEDTimer()
        {
            if (_flashingTimer != null)
            {
                _flashingTimer.Stop();
            }
            // Stopping leaves the flashing color shown steadily, whatever phase the blink was in.
            LEDColor = _flashingLEDColor;
            _timerIsRunning = false;
        }

        /// <summary>
        /// SetOverdrive of a channel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="channelEventArgs"></param>
        private void AudioChannelOnOverdrive(object sender, ChannelEventArgs channelEventArgs)
        {
            if (channelEventArgs.IsSet)
            {
                // The current color and timer flag are saved before the timer is stopped, because
                // StopLEDTimer itself changes both.
                _ledColorWas = LEDColor;
                _timerWasRunning = _timerIsRunning;
                if (_timerWasRunning)
                {
                    StopLEDTimer();
                }
                LEDColor = LEDColor.Red;
            }
            else
            {
                // The saved color is restored first. A restarted timer then begins from Dark and
                // blinks with the kept delay and color.
                LEDColor = _ledColorWas;
                if (_timerWasRunning)
                {
                    RunLEDTimer(_delay, _flashingLEDColor);
                }
            }
        }

        /// <summary>
        /// watch for state changes and if the state changes execute the statemachine again
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void audioChannel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var transition = false;
            // The event only names the property, so the new value is read from the channel and
            // compared with the cache.
            if (e.PropertyName.Equals("IsEnabled") && (_isChannelEnabled != AudioChannel.IsEnabled))
            {
                transition = true;
                _isChannelEnabled = AudioChannel.IsEnabled;
            }

            if (e.PropertyName.Equals("HardwareAudioInterface") && (_selectedInterface != AudioChannel.HardwareAudioInterface))
            {
                transition = true;
                _selectedInterface = AudioChannel.HardwareAudioInterface;
            }

            // Land line channels never trigger the state machine from here.
            if (transition && !(sender is LandLineChannelNomad))
            {
                ExecuteStatefullness();
            }
        }

        /// <summary>
        /// watch for state changes and if the state changes execute the statemachine again
        /// </summary>
        /// <param name="channelenabled"></param>
        /// <param name="selectedInterface"></param>
        public void AudioChannelPropertyChanged(bool channelenabled, AudioInterface selectedInterface)
        {
            // Caller-supplied values overwrite the cache unconditionally, so the state machine
            // runs even if nothing changed.
            _isChannelEnabled = channelenabled;
            _selectedInterface = selectedInterface;

            // LandLines are not part of statefullness
            if (selectedInterface != AudioInterface.LandLine)
            {
                ExecuteStatefullness();
            }
        }

        /// <summary>
        /// The statefullness controls the LED's depending on certain action ons
        ///  everytime the AudioChannel changes ExecuteStatefullness should be carried out
        /// </summary>
        public void ExecuteStatefullness()
        {
            // A disabled channel always gets DisableChannel, whatever interface is selected.
            if (_isChannelEnabled)
            {
                switch (_selectedInterface)
                {
                    // A land line interface causes no transition, so the LED and state stay as
                    // they were.
                    case AudioInterface.LandLine:
                        break;

                    case AudioInterface.Analog:
                        ExecuteTransition(ChannelTransition.OpenNarrowband);
                        break;

                    case AudioInterface.Digital:
                        // Digital goes wideband only for a BluetoothChannelNomad whose device is
                        // licensed for Hydra. Every other channel falls back to narrowband.
                        if ((AudioChannel is BluetoothChannelNomad) && ((BluetoothChannelNomad)AudioChannel).BluetoothDevice.IsLicensedForHydra)
                        {
                            ExecuteTransition(ChannelTransition.OpenWideband);
                        }
                        else
                        {
                            ExecuteTransition(ChannelTransition.OpenNarrowband);
                        }
                        break;

                    case AudioInterface.Wideband:
                        ExecuteTransition(ChannelTransition.OpenWideband);
                        break;

                    case AudioInterface.Bluetooth:
                        ExecuteTransition(ChannelTransition.OpenBluetooth);
                        break;

                    // Both Bluetooth interfaces use the same transition.
                    case AudioInterface.BluetoothWideband:
                        ExecuteTransition(ChannelTransition.OpenBluetooth);
                        break;
                }
            }
            else
            {
                ExecuteTransition(ChannelTransition.DisableChannel);
            }
        }

        /// <summary>
        /// When we disable the channel, we also have to make sure all LEDs are disabled and that no currently active device is still running
        /// </summary>
        public void Clear()
        {
            // StopLEDTimer sets the flashing color, which is then replaced by Dark.
            StopLEDTimer();
            LEDColor = LEDColor.Dark;
        }

        #endregion PublicMembers

        private enum ChannelTransition
        {
            OpenNarrowband,
            OpenWideband,
            OpenBluetooth,
            DisableChannel
        };

        private void ExecuteTransition(ChannelTransition channelTransition)
        {
            // Every transition first stops blinking, so the LED shows the last flashing color
            // until the case below replaces it.
            StopLEDTimer();

            // Always switch off BT Device when switching to another state
            if (State == ChannelState.Bluetooth && channelTransition != ChannelTransition.OpenBluetooth)
            {
                // Deregisrierung vonm BT Manager!
                DisableBluetooth();
                // Leaving Bluetooth always passes through Disabled and Dark. The early return for
                // DisableChannel keeps DisableBluetooth from being called a second time below.
                State = ChannelState.Disabled;
                LEDColor = LEDColor.Dark;
                if (channelTransition == ChannelTransition.DisableChannel)
                {
                    return;
                }
            }

            // The called actions are invoked directly, so an unassigned one throws
            // NullReferenceException.
            switch (channelTransition)
            {
                case ChannelTransition.OpenNarrowband:
                    // Soft Transition to Narrowband
                    EnableNarrowband();
                    State = ChannelState.Narrowband;
                    LEDColor = LEDColor.Green;
                    break;

                case ChannelTransition.OpenWideband:
                    // Soft Transition to Wideband
                    EnabledWideband();
                    State = ChannelState.Wideband;
                    LEDColor = LEDColor.White;
                    break;

                case ChannelTransition.OpenBluetooth:
                    // A repeated Bluetooth transition returns here. The timer stopped above stays
                    // stopped, leaving its last flashing color steady.
                    if (State == ChannelState.Bluetooth)
                    {
                        return;
                    }
                    // The state is set before EnabledBluetooth runs, so any device state reported
                    // during that call already sees Bluetooth in BtCommandsOk.
                    State = ChannelState.Bluetooth;
                    RunLEDTimer(SlowBlink, LEDColor.Cyan);
                    EnabledBluetooth();
                    break;

                // This branch calls DisableBluetooth even when the channel was not in Bluetooth
                // state.
                case ChannelTransition.DisableChannel:
                    DisableBluetooth();
                    State = ChannelState.Disabled;
                    LEDColor = LEDColor.Dark;
                    break;
            }
        }

        public void HandleBTDeviceState(BluetoothDeviceState newState)
        {
            // The state is stored before the LED is changed. BtCommandsOk reads it whatever the
            // current ChannelState is.
            BluetoothDeviceState = newState;
            switch (newState)
            {
                case BluetoothDeviceState.NOT_AVAILABLE:
                    StopLEDTimer();
                    LEDColor = LEDColor.Dark;
                    break;

                case BluetoothDeviceState.READY:
                    StopLEDTimer();
                    LEDColor = LEDColor.Cyan;
                    break;

                case BluetoothDeviceState.INQUIRING:
                    RunLEDTimer(SlowBlink, LEDColor.Blue);
                    break;

                case BluetoothDeviceState.CONNECTED:
                    StopLEDTimer();
                    LEDColor = LEDColor.Blue;
                    break;

                case BluetoothDeviceState.CONNECTING:
                    RunLEDTimer(FastBlink, LEDColor.Yellow);
                    break;

                case BluetoothDeviceState.DISCONNECTING:
                    RunLEDTimer(FastBlink, LEDColor.Magenta);
                    break;

                // ACQUIRED only stops blinking, so the last flashing color stays lit.
                case BluetoothDeviceState.ACQUIRED:
                    StopLEDTimer();
                    break;
            }
        }

        public void HandleLlLedColor(CallControlDeviceState cCDeviceState)
        {
            // Only the LED color is set here. The ChannelState is left unchanged.
            switch (cCDeviceState)
            {
                case CallControlDeviceState.PAUSED:
                    LEDColor = LEDColor.Magenta;
                    break;

                case CallControlDeviceState.NOT_READY:
                    LEDColor = LEDColor.Red;
                    break;

                case CallControlDeviceState.READY:
                case CallControlDeviceState.DIALING:
                    LEDColor = LEDColor.Green;
                    break;

                case CallControlDeviceState.NOT_CONNECTED:
                    LEDColor = LEDColor.Dark;
                    break;

                // Any state not listed here shows green, the same as READY and DIALING.
                default:
                    LEDColor = LEDColor.Green;
                    break;
            }
        }

        /// <summary>
        /// States of the Channel LED Conroller
        /// </summary>
        public enum ChannelState
        {
            /// <summary>
            /// Being first, Disabled is the default value of ChannelState fields.
            /// </summary>
            Disabled,
            Narrowband,
            Wideband,
            Bluetooth
        };
    }
}
