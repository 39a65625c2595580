namespace Welsaro.Nomad.Data.IPAnalytics.Interfaces
{
    /// <summary>
    /// A row of one of rtpdump's KPI files, filled column by column from the file's header names.
    /// </summary>
    public interface ICsvRecord
    {
        void SetField(string columnName, string value);
    }
}
