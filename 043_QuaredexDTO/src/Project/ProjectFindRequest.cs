/*
 * Gathers the search text, filters, sort order and paging window for a project lookup, with
 * defaults for the limit and sort.
 */
using System;

namespace Quaredex.DTO.Project
{
    public class ProjectFindRequest
    {
        /// <summary>
        /// Defaults are Limit 500, OrderDirection "asc" and OrderBy "name", and StartIndex starts
        /// at 0. The setters store any value without checks, including null or a negative limit.
        /// </summary>
        private int _limit = 500;
        private string _orderDirection = "asc";
        private string _orderBy = "name";

        public string SearchText { get; set; }
        public string Status { get; set; }
        public string TestingType { get; set; }
        public bool IncludeArchived { get; set; } = false;
        public string OrderBy { get { return _orderBy; } set { _orderBy = value; } }
        public string OrderDirection { get { return _orderDirection; } set { _orderDirection = value; } }
        public int StartIndex { get; set; }
        public int Limit { get { return _limit; } set { _limit = value; } }
        public DateTime? DueDateStart { get; set; }
        public DateTime? DueDateEnd { get; set; }
    }
}
