// Stand-in for the commercial CommStudio.Connections serial library (not served by any registry): the
// serial connection that 012's SerialPortNMEAGPS opens, over System.IO.Ports.SerialPort. A reader thread
// fills the receive queue and raises DataAvailable (Mono raises no SerialPort.DataReceived).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace CommStudio.Connections
{
    public enum Parity
    {
        None = 0
    }

    public enum CommStopBits
    {
        One = 1
    }

    public class SerialOptions
    {
        public SerialOptions(string portName, int bitRate, Parity parity, int dataBits, CommStopBits stopBits)
        {
            PortName = portName;
            BitRate = bitRate;
            Parity = parity;
            DataBits = dataBits;
            StopBits = stopBits;
        }

        public string PortName { get; private set; }
        public int BitRate { get; private set; }
        public Parity Parity { get; private set; }
        public int DataBits { get; private set; }
        public CommStopBits StopBits { get; private set; }
    }

    public class SerialConnection : IDisposable
    {
        private readonly Queue<byte> _received = new Queue<byte>();
        private SerialPort _port;
        private Stream _stream;
        private volatile bool _open;

        public SerialOptions Options { get; set; }

        public event EventHandler DataAvailable;

        public bool IsOpen
        {
            get { return _open; }
        }

        public int Available
        {
            get { lock (_received) return _received.Count; }
        }

        public void Open()
        {
            _port = new SerialPort(Options.PortName, Options.BitRate, (System.IO.Ports.Parity) Options.Parity,
                                   Options.DataBits, (StopBits) Options.StopBits);
            try
            {
                _port.Open();
                _stream = _port.BaseStream;
            }
            catch (IOException)
            {
                // Mono's SerialPort sets the DTR line on open, which a pseudo-terminal (no modem lines)
                // refuses: such a device is read as a plain stream
                _port.Dispose();
                _port = null;
                _stream = new FileStream(Options.PortName, FileMode.Open, FileAccess.Read);
            }
            _open = true;
            new Thread(ReadPort) { IsBackground = true }.Start();
        }

        public string Read(int count)
        {
            var data = new List<byte>();
            lock (_received)
                while (data.Count < count && _received.Count > 0)
                    data.Add(_received.Dequeue());
            return Encoding.ASCII.GetString(data.ToArray());
        }

        public void Close()
        {
            _open = false;
            if (_port != null)
                _port.Close();
            else if (_stream != null)
                _stream.Close();
        }

        public void Dispose()
        {
            Close();
            if (_port != null)
                _port.Dispose();
            _port = null;
            _stream = null;
        }

        /// <summary>
        /// Reads what the device sends into the receive queue and announces it; a closed or removed
        /// device ends the reading.
        /// </summary>
        private void ReadPort()
        {
            var buffer = new byte[4096];
            try
            {
                int read;
                while (_open && (read = _stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (_received)
                        for (int i = 0; i < read; i++)
                            _received.Enqueue(buffer[i]);

                    var handler = DataAvailable;
                    if (_open && handler != null)
                        handler(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
