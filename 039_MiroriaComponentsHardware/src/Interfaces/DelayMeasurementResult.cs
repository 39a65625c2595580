namespace Miroria.Components.Hardware.Interfaces
{
    /// <summary>
    /// Data collected from a Nomad device after a delay measurement test
    /// </summary>
    public class DelayMeasurementResult
    {
        /// <summary>
        /// Noise floor level in dB
        /// </summary>
        public double NoiseFloorDb;
        /// <summary>
        /// Signal level in dB
        /// </summary>
        public double SignalDb;
        /// <summary>
        /// Array of delay measurements. Size of array varies depending on the control type.
        /// </summary>
        public double[] Delays;
        /// <summary>
        /// Test result
        /// </summary>
        public DelayMeasurementStatus Status;
    }
}
