/*
 * Declares the Bluetooth control contract for a multi-channel device. Every method of IBluetooth
 * takes a channel number first, and results that come back later are reported through
 * BluetoothEventReceived, whose delegate also carries the channel. The enums list the accepted
 * settings for event filtering, HFP response filtering, HFP version and channel pairing.
 */
using System;
using Welsaro.Components.Messages.Enums;


namespace Miroria.Components.Hardware.Interfaces
{
    public delegate void BluetoothEvent(int channel, BluetoothEventArgs e);


    /// <summary>
    /// The numbering skips 1, so casting 1 to this type gives an unnamed value.
    /// </summary>
    public enum BluetoothEventFilter
    {
        Normal=0,
        Extended=2,
        Verbose=3
    }


    public enum BluetoothResponseFilter
    {
        None = 0,
        NextOnly = 1,
        All = 2
    }

    public enum BluetoothHfpVersion
    {
        V1_5,
        V1_6
    }


    /// <summary>
    /// Value n covers channels 2n+1 and 2n+2. For example, Channels3And4 = 1 gives channels 3 and
    /// 4. IDevice.SetSampleRate takes this type to set one rate for both channels of a pair.
    /// </summary>
    public enum ChannelPair
    {
        Channels1And2 = 0,
        Channels3And4 = 1,
        Channels5And6 = 2
    }

    public interface IBluetooth
    {
        event BluetoothEvent BluetoothEventReceived;

        /// <summary>
        /// BtOpen is the only member here that returns a result. It reports success as a bool,
        /// while every other method returns void and leaves any outcome to the event.
        /// </summary>
        bool BtOpen(int channel,
                    byte[] btAddress,
                    string btDeviceName,
                    string pin,
                    bool agMode);

        void BtClose(int channel);

        void BtSetInputSampleBits(int channel, byte bits);
        void BtSetOutputSampleBits(int channel, byte bits);
        void BtSetHfpVersion(int channel, BluetoothHfpVersion hfpVersion);
        void BtSetHfpResponseFilter(int channel, BluetoothResponseFilter filter);
        void BtSetEventFilter(int channel, BluetoothEventFilter eventFilter);
        void BtAllowPacketSniff(int channel, bool allow);
        void BtEnablePlc(int channel, bool enable);


        void BtSetScanMode(int channel,
                          bool discoverable,
                          bool connectable);

        void BtSetPairAddress(int channel,
                              byte[] pairAddress,
                              byte[] linkKey);

        void BtUnpair(int channel);

        /// <summary>
        /// The mask is a plain UInt16 rather than ScoPacketType. Because that enum is a ushort
        /// flags type, its combined values can be cast straight to this parameter.
        /// </summary>
        void BtSetScoPacketMask(int channel, UInt16 mask);

        void BtStartInquiryScan(int channel, int timeLimit, int resultsLimit);
        void BtStopInquiryScan(int channel);

        
        void BtDisconnect(int channel);
        void BtConnectWithPair(int channel);
        void BtConnect(int channel, byte[] btAddress);
        void BtGetRssi(int channel);
        void BtGetLinkQuality(int channel);
        void BtGetRemoteName(int channel);
        void BtGetSubscriberNumber(int channel);
        void BtGetNetworkOperator(int channel);


        void BtAnswerCall(int channel);
        void BtReleaseCall(int channel);
        void BtPlaceCall(int channel, string number);
        void BtRedailLastCalledNumber(int channel);


        void BtSendDtmfTone(int channel, char tone);
        void BtConnectAudio(int channel);
        void BtDisconnectAudio(int channel);


        void BtReleaseAndRejectCall(int channel);
        void BtReleaseAndAnswerCall(int channel);
        void BtHoldAndAnswerCall(int channel);
        void BtAddHeldCall(int channel);
        void BtJoinAndExit(int channel);
        void BtSendHfpCommandString(int channel, string commandString);

    }
}
