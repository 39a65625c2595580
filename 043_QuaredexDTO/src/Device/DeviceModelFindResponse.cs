using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Device
{
    /// <summary>
    /// Paging and search query for device models; the defaults below apply when fields are omitted.
    /// </summary>
    public class DeviceModelFindRequest
    {
        /// <summary>
        /// Search text entered for the search. This fits the input text as `text LIKE '%{SearchText}%'`. Specifying empty will return all results.
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// Sorts results by provided field name.
        /// </summary>
        /// <example>name</example>
        [DefaultValue("name")]
        public string OrderBy { get { return this._orderBy; } set { this._orderBy = value; } }
        /// <summary>
        /// Field initializer matches DefaultValue, so an omitted OrderBy is "name" rather than
        /// null.
        /// </summary>
        private string _orderBy = "name";

        /// <summary>
        /// Defines the direction to order the sort.
        /// </summary>
        /// <example>asc</example>
        [DefaultValue("asc")]
        public string OrderDirection { get { return this._orderDirection; } set { this._orderDirection = value; } }
        /// <summary>
        /// Defaults to ascending when omitted.
        /// </summary>
        private string _orderDirection = "asc";

        /// <summary>
        /// Starting index.
        /// </summary>
        /// <example>0</example>
        public int StartIndex { get; set; }

        /// <summary>
        /// Maximum number of results.
        /// </summary>
        /// <example>200</example>
        [DefaultValue(500)]
        public int Limit { get { return this._limit; } set { this._limit = value; } }
        /// <summary>
        /// Initializer gives 500 when omitted; the summary example of 200 is not the default.
        /// </summary>
        private int _limit = 500;

    }

    /// <summary>
    /// One page of models plus the full match count, so TotalResults can exceed Data.Length.
    /// </summary>
    public class DeviceModelFindResponse
    {
        public DeviceModelSummary[] Data { get; set; }
        public int TotalResults { get; set; }
    }
}
