namespace Miroria.Components.Hardware.Enums
{
    //The constants in this enum must reflect the constants in DelayMeasurement.h
    public enum DelayMeasurementControlType
    {
        /// <summary>
        /// Values are shared with native code and must not be renumbered.
        /// </summary>
        Local = 0,
        Far = 1,
        FarSource = 2,
    }
}
