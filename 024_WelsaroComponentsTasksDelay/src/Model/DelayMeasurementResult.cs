/*
 * Holds one measurement round's delays, noise floor, signal level and status.
 */
namespace Welsaro.Components.Tasks.Delay.Model
{
    internal class DelayMeasurementResult
    {
        public double[] Delays;
        public double NoiseFloorDb;
        public double SignalDb;
        public DelayMeasurementStatus Status;
    }
}
