namespace Quaredex.DTO.TestTemplate
{
  /// <summary>
  /// The JSON root must have a blank name and one child; that child becomes the imported root.
  /// </summary>
  public class ImportTemplateAsJsonRequest
  {
    /// <summary>
    /// The name of the newly imported template. If the JSON contains a name for the root of the imported
    /// template sub-tree and this is null or empty, that is used as the name of the imported sub-root.
    /// Otherwise, the name must be specifed as the root is the root of a template tree and thus must have
    /// a blank name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The path at which to import the template. The JSON must contain a template with a blank (null or empty) name
    /// and a single "child" tree which is the template tree to import. The actual imported template tree root will use
    /// this "child" tree object for a starting point and will have the newly specified name and path given here, but will
    /// be otherwise the same subject to validation of the child subtree.
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// The JSON that is the source of the template(s) to import.
    /// </summary>
    public string Json { get; set; }
  }
}
