namespace Miroria.Extensions.StringExtensions
{
  public static class StringExtension
  {
    /// <summary>
    /// The string as an int, or defaultValue when it does not parse ("7" gives 7, "x" and null
    /// give defaultValue).
    /// </summary>
    public static int ValueOrDefault(this string value, int defaultValue)
    {
      int result;
      return int.TryParse(value, out result) ? result : defaultValue;
    }
  }
}
