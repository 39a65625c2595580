/*
 * Completion type code, completion parameters and options text for a scenario update.
 */
using System.ComponentModel;

namespace Quaredex.DTO.Test
{
  public class ScenarioUpdateRequest
  {
    public int CompletionType { get; set; }

    public string CompletionParameters { get; set; }

    /// <summary>
    /// The field starts as an empty string; assigning null stores null.
    /// </summary>
    [DefaultValue("")]
    public string Options { get { return _options; } set { _options = value; } }
    private string _options = string.Empty;
  }
}
