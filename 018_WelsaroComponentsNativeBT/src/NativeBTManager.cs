/*
 * Counts the local Bluetooth radios and wraps radios as numbered modules. Every module that
 * GetModules creates wraps the primary radio, so the count only decides how many wrappers exist
 * and which index each one gets.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using Welsaro.Components.TaskFramework.Devices;
using System.Collections.Generic;
using System.Linq;

namespace Welsaro.Components.NativeBT
{
    public class NativeBTManager
    {
        public int BluetoothRadioCount()
        {
            // Returns 0 when the Bluetooth stack is not supported, so AllRadios is never
            // enumerated on such a system.
            if (BluetoothRadio.IsSupported)
                return BluetoothRadio.AllRadios.Count();
            else
                return 0;
        }

        public List<IBluetoothModule> GetModules(int count)
        {
            var modules = new List<IBluetoothModule>();
            // Indices run from 0 to count minus 1; a zero or negative count yields an empty list.
            for (uint i = 0; i < count; i++)
            {
                modules.Add(new NativeBTModule(BluetoothRadio.PrimaryRadio, i));
            }
            return modules;
        }
    }
}
