namespace Welsaro.Nomad.Data.Reports
{
    /// <summary>
    /// An entry of WirelessMetrixColumn.json: which column of the device monitor sheets holds the
    /// value with this Id (1: RSRQ).
    /// </summary>
    public class WirelessMetrixColumn
    {
        public int Id { get; set; }

        public int ColumnIndex { get; set; }
    }
}
