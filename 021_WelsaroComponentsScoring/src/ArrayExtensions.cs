/*
 * Multiplies two arrays in place as complex numbers: index i holds a real part and index i plus
 * half the length holds its imaginary part.
 */
using System.Threading.Tasks;

namespace Welsaro.Components.Scoring
{
  public static class ArrayExtensions
  {
    public static void MultiplyWith(this double[] array, double[] other)
    {
      Parallel.For(0, array.Length/2 + 1, i =>
      {
        var ri = i + array.Length/2;
        double v1r, v1i;
        // Indices 0 and length/2 have no imaginary partner, so they multiply as plain reals.
        if (i == 0 || i == array.Length/2)
        {
          v1r = v1i = 0;
        }
        else
        {
          v1r = array[ri];
          v1i = other[ri];
        }

        var v0r = array[i];
        var v0i = other[i];

        array[i] = v0r*v0i - v1r*v1i;
        if (ri >= array.Length || ri == array.Length/2) return;
        array[ri] = v0r*v1i + v1r*v0i;
      });
    }
  }
}
