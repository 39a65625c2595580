// Stands in for 32feet.NET (InTheHand.Net.Sockets): discovery of the phones in range and a
// connection to a phone's hands-free service. The connection is a loopback socket on 127.0.0.1, so
// GetStream is a real NetworkStream; on its far end HandsfreePhone answers AT commands as a
// phone's audio gateway does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        public BluetoothAddress DeviceAddress { get; internal set; }

        public string DeviceName { get; internal set; }
    }

    public class BluetoothClient : IDisposable
    {
        private TcpClient _client;

        public BluetoothDeviceInfo[] DiscoverDevicesInRange()
        {
            return HandsfreePhone.InRange.Select(p => new BluetoothDeviceInfo { DeviceAddress = p.Address, DeviceName = p.Name }).ToArray();
        }

        /// <summary>
        /// Throws a SocketException, as the stack does, when no phone in range has that address or
        /// the service is not hands-free.
        /// </summary>
        public void Connect(BluetoothEndPoint remoteEP)
        {
            var phone = HandsfreePhone.InRange.FirstOrDefault(p => p.Address.Equals(remoteEP.Address));
            if (phone == null || remoteEP.Service != BluetoothService.Handsfree)
                throw new SocketException((int)SocketError.HostNotFound);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _client = new TcpClient();
            _client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            phone.Serve(listener.AcceptTcpClient());
            listener.Stop();
        }

        public NetworkStream GetStream()
        {
            return _client.GetStream();
        }

        public void Dispose()
        {
            if (_client != null)
                _client.Close();
        }
    }

    /// <summary>
    /// A phone in range of the radio (not part of 32feet). Its hands-free audio gateway answers
    /// the indicator queries, event reporting and dialling; other commands get ERROR. A dialled
    /// call is answered by the far end at once. Received lists every command it got.
    /// </summary>
    public class HandsfreePhone
    {
        public static readonly List<HandsfreePhone> InRange = new List<HandsfreePhone> { new HandsfreePhone("0017E9A1B2C3", "Phone") };

        private const string Indicators = "(\"service\",(0,1)),(\"call\",(0,1)),(\"callsetup\",(0-3)),(\"callheld\",(0-2)),(\"signal\",(0-5)),(\"roam\",(0,1)),(\"battchg\",(0-5))";
        private bool _reportEvents;

        public HandsfreePhone(string address, string name)
        {
            Address = BluetoothAddress.Parse(address);
            Name = name;
            Received = new List<string>();
        }

        public BluetoothAddress Address { get; private set; }

        public string Name { get; private set; }

        public List<string> Received { get; private set; }

        public string CallNumber { get; private set; }

        internal void Serve(TcpClient connection)
        {
            new Thread(() => Run(connection)) { IsBackground = true }.Start();
        }

        private void Run(TcpClient connection)
        {
            using (connection)
            {
                var stream = connection.GetStream();
                var command = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) >= 0)
                {
                    if (b != '\r')
                    {
                        command.Append((char)b);
                        continue;
                    }
                    var reply = Answer(command.ToString().Trim());
                    command.Clear();
                    var bytes = Encoding.ASCII.GetBytes(reply);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        private string Answer(string command)
        {
            lock (Received)
                Received.Add(command);
            var call = CallNumber == null ? 0 : 1;
            if (command == "AT+CIND=?")
                return "\r\n+CIND: " + Indicators + "\r\n\r\nOK\r\n";
            if (command == "AT+CIND?")
                return string.Format("\r\n+CIND: 1,{0},0,0,5,0,5\r\n\r\nOK\r\n", call);
            if (command.StartsWith("AT+CMER="))
            {
                var fields = command.Substring(8).Split(',');
                _reportEvents = fields[0] == "3" && fields.Length == 4 && fields[3] == "1";
                return "\r\nOK\r\n";
            }
            if (command.StartsWith("ATD") && command.EndsWith(";") && command.Length > 4 && call == 0)
            {
                CallNumber = command.Substring(3, command.Length - 4);
                // Outgoing call set up, far end alerted, far end answers.
                return "\r\nOK\r\n" + (_reportEvents ? "\r\n+CIEV: 3,2\r\n\r\n+CIEV: 3,3\r\n\r\n+CIEV: 2,1\r\n\r\n+CIEV: 3,0\r\n" : string.Empty);
            }
            return "\r\nERROR\r\n";
        }
    }
}
