/*
 * Carries changes to a data label: Values is Required, while Name and the free-text Options are
 * optional.
 */
using System.ComponentModel.DataAnnotations;

namespace Quaredex.DTO.Project
{
    public class ProjectDataLabelUpdateRequest
    {
        public string Name { get; set; }
        [Required]
        public string[] Values { get; set; }

        /// <summary>
        /// Starts as an empty string, so Options reads as empty rather than null until a caller
        /// assigns another value, null included.
        /// </summary>
        private string _options = string.Empty;
        public string Options { get { return _options; } set { _options = value; } }
    }
}
