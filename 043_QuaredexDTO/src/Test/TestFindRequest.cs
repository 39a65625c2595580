/*
 * Test search with text, ordering and paging; any field left unset keeps its default.
 */
namespace Quaredex.DTO.Test
{
  public class TestFindRequest
  {

    public string SearchText { get; set; }

    public string OrderBy { get { return _orderBy; } set { _orderBy = value; } }

    public string OrderDirection { get { return _orderDirection; } set { _orderDirection = value; } }

    public int StartIndex { get; set; }

    public int Limit { get { return _limit; } set { _limit = value; } }
    /// <summary>
    /// With the defaults a request asks for up to 500 tests, ordered by name ascending, starting at
    /// index zero.
    /// </summary>
    private int _limit = 500;
    private string _orderDirection = "asc";
    private string _orderBy = "name";
  }
}
