/*
 * Designs band-pass FIR filters and runs samples through them. CreateFirWin multiplies a
 * two-cutoff sinc by a Hamming window, zero-pads the taps, passes them to FftCompute and returns a
 * slice of its output. CreateFilter designs taps with a Kaiser window whose shape follows the
 * requested attenuation. Process convolves serially and yields one output per coefficient.
 * ProcessParallel yields one output per input sample, each computed on its own by Process1 from a
 * reversed slice of the input and stored by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFTWrapper;

namespace Welsaro.Components.Scoring
{
  internal class FirFilter
  {
    internal enum FilterType
    {
      LowPass,
      HighPass,
      BandPass,
      BandStop
    }

    /// <summary>
    /// Pairs one output value with its sample index, so parallel workers can write it to the right
    /// slot.
    /// </summary>
    private struct ProcessedFloat
    {
      public Double result;
      public int position;
    }

    internal enum WindowType
    {
      Rectangular,
      Bartlett,
      Hanning,
      Hamming,
      Blackman
    }

    /// <summary>
    /// Cutoffs are in Hz, with cutoffs[0] the lower edge and cutoffs[1] the upper. For an even
    /// windowLength the sinc step returns null, and CreateWindow then yields the bare Hamming
    /// window.
    /// </summary>
    public static double[] CreateFirWin(int windowLength, double[] cutoffs, double sampleRate)
    {
      var filterSpectrum = CreateWindow(
        Create2TransSinc(windowLength, cutoffs, sampleRate, FilterType.BandPass),
        windowLength,
        WindowType.Hamming);

      // Example: 101 taps pad to 2048 points, complexLenth is 1025, and the slice skips 512 values
      // and takes 1025.
      var length = windowLength < 2048 ? 2048 : windowLength;
      var complexLenth = length/2 + 1;

      var newSpectrum = new double[length];
      for (var i = 0; i < windowLength; i++)
      {
        newSpectrum[i] = filterSpectrum[i];
      }

      var result = new FFTComputer(length).FftCompute(newSpectrum);

      return result.Skip(complexLenth/2).Take(complexLenth).ToArray();
    }
    
    /// <summary>
    /// Computes only the first half of the window and mirrors each value to index windowLength - i
    /// - 1, so the result is symmetric. It then scales the window elementwise by inArr when one is
    /// given.
    /// </summary>
    private static double[] CreateWindow(double[] inArr, int windowLength, WindowType type)
    {
      var length = windowLength - 1;
      var middle = windowLength / 2;

      var fwin = new double[windowLength];

      switch (type)
      {
        case WindowType.Rectangular:
          // rectangle window with no additional coefficients
          for (var i = 0; i < windowLength; ++i)
          {
            fwin[i] = 1.0;
          }
              break;
        case WindowType.Bartlett:
          // Triangle that is 0 at both ends and 1 at the centre; with 5 taps, i=0 gives n=-2 and
          // 0, and i=2 gives n=0 and 1.
          for (var i = 0; i <= middle; ++i)
          {
            var n = i-((double) length/2);
            var win = (1.0 - 2.0*Math.Abs(n)/length);
            fwin[i] = win;
            fwin[windowLength - i - 1] = win;
          }
              break;
        case WindowType.Hanning:
          for (var i = 0; i <= middle; ++i)
          {
            var win = 0.50 - 0.50*Math.Cos(2.0*Math.PI*i/length);
            fwin[i] = win;
            fwin[windowLength - i - 1] = win;
          }
          break;
        case WindowType.Hamming:
          for (var i = 0; i <= middle; ++i)
          {
            // With odd lengths the centre i = length/2 gives cos(pi) = -1, so the peak is 1.0, and
            // the ends are 0.08.
            var win = 0.54 - 0.46*Math.Cos(2.0*Math.PI*i/length);
            fwin[i] = win;
            fwin[windowLength - i - 1] = win;
          }
          break;
        case WindowType.Blackman:
          for (var i = 0; i <= middle; ++i)
          {
            var win = (0.42 - 0.5*Math.Cos(2.0*Math.PI*i/length) + 0.08*Math.Cos(4.0*Math.PI*i/length));
            fwin[i] = win;
            fwin[windowLength - i - 1] = win;
          }
          break;
      }

      if (inArr != null)
      {
        for (var i = 0; i < windowLength; ++i)
        {
          fwin[i] *= inArr[i];
        }
      }

      return fwin;
    }

    /// <summary>
    /// Builds the ideal impulse response as the difference of two low-pass sincs at normalised
    /// frequencies fU and fL, centred on fC.
    /// </summary>
    private static double[] Create2TransSinc(int windowLength, double[] cutoffs,
      double sampFreq, FilterType type)
    {
      var cuttOff1 = cutoffs[0];
      var cuttOff2 = cutoffs[1];

      var rData = new double[windowLength];

      var fL = cuttOff1/sampFreq;
      var fU = cuttOff2/sampFreq;
      var fC = 0.5*(windowLength - 1);
      var halfLen = windowLength/2;
      //calculate middle point
      if (2*halfLen != windowLength)
      {
        var tmp = 2.0*(fU - fL);

        // Stop is defined as 1-pass()
        if (type == FilterType.BandStop)
          tmp = 1 - tmp;

        rData[halfLen] = tmp;
      }
      else
        return null;
      // Swapping the edges negates the side taps, which turns the band-pass response into a
      // band-stop one.
      if (type == FilterType.BandStop)
      {
        var ftemp = fL;
        fL = fU;
        fU = ftemp;
      }
      // Example: 5 taps give fC=2 and halfLen=2, so taps 0 and 1 are computed and mirrored to 4
      // and 3.
      for (var i = 0; i < halfLen; ++i)
      {
        var i_fC = (i - fC);
        var P23_temp = (Math.Sin(2.0*Math.PI*fL*i_fC)/(Math.PI*i_fC));
        var P23_temp2 = (Math.Sin(2.0*Math.PI*fU*i_fC)/(Math.PI*i_fC));

        rData[i] = P23_temp2 - P23_temp;
        rData[windowLength - i - 1] = P23_temp2 - P23_temp;
      }
      return rData;
    }

    /// <summary>
    /// Designs a symmetric band-pass filter with a Kaiser window. It fills the centre and right
    /// half from the ideal response and then mirrors it to the left.
    /// </summary>
    public static double[] CreateFilter(int sampleRate, int lowFrequency, int highFrequency, int M, int Att)
    {
      /*------------------------------------------------------
      ; Inputs:
      ;
      ; LowFrequency -- lower cutoff frequency (Hz).
      ; HighFrequency -- upper cutoff frequency (Hz).
      ;
      ; M  -- filter length (total number of points in filter)
      ;
      ; Att -- minimum desired attenuation (dB)
      ;
      ; Outputs:  
      ;
      ; Returns -- Filter coefficients 
      ;------------------------------------------------------*/
      int k;
      var N = (M - 1)/2;
      var temp = new double[M];
      double Sum;
      double Alpha;
      var Pi = 3.14159265358979;
      var h = new double[M];


      // Example: 300 to 3400 Hz at 8000 Hz gives a centre tap of 2*3100/8000 = 0.775.
      temp[0] = 2*(highFrequency - lowFrequency)/(double) sampleRate;
      for (k = 1; k <= N; k++)
      {
        temp[k] = (Math.Sin(2*k*Pi*highFrequency/sampleRate) - Math.Sin(2*k*Pi*lowFrequency/sampleRate))/(k*Pi);
      }

      // This is the usual Kaiser rule for the shape parameter. Below 21 dB Alpha is 0, Ino(0)
      // returns 1, and every weight becomes 1, so the window is rectangular.
      if (Att < 21)
      {
        Alpha = 0;
      }
      else if (Att > 50)
      {
        Alpha = 0.1102*(Att - 8.7);
      }
      else
      {
        Alpha = (0.5842*Math.Pow((Att - 21), 0.4)) + 0.07886*(Att - 21);
      }

      var II0 = Ino(Alpha);
      for (k = 0; k <= N; k++)
      {
        // The square root falls from 1 at the centre to 0 at k=N, so the edge taps get weight
        // 1/Ino(Alpha).
        h[N + k] = temp[k]*Ino(Alpha*Math.Sqrt(1 - (k*k)/(double) (N*N)))/ II0;
      }

      // Example with M=5: N=2, h[2..4] come from temp[0..2], then h[0]=h[4] and h[1]=h[3].
      for (k = 0; k < N; k++)
      {
        h[k] = h[M - 1 - k];
      }

      return h;
    }

    /// <summary>
    /// Sums the power series of the zeroth-order modified Bessel function of the first kind. Each
    /// term is the previous one times x²/d² with d=2m, and the sum stops once a term drops below a
    /// millionth of the total.
    /// </summary>
    private static double Ino(double x)
    {
      double d = 0;
      double ds = 1;
      double s = 1;
      do
      {
        d = d + 2;
        ds = ds * (x*x/(d*d));
        s = s + ds;
      } while (ds > s*0.000001);

      return s;
    }

    /// <summary>
    /// Convolves directly, but only the first coefficients.Length outputs are produced. Example:
    /// input [1,2] with coefficients [a,b,c] gives [a, 2a+b, 2b+c].
    /// </summary>
    public static IEnumerable<double> Process(IEnumerable<double> input, IEnumerable<double> coefficients)
    {
      var doubles = coefficients as double[] ?? coefficients.ToArray();
      var result = new double[doubles.Length];
      for (var i = 0; i < doubles.Length; i++)
      {
        var res = 0.0;

        var doubles1 = input as double[] ?? input.ToArray();
        for (var j = doubles1.Length - 1; j >= 0; j--)
        {
          if (i - j >= 0)
            res += doubles1.ToArray()[j]*doubles[i - j];
        }

        result[i] = res;
      }

      return result;
    }

    /// <summary>
    /// Computes one output, the sum of input[where-k]*coefficients[k]; Zip stops at the shorter
    /// sequence. Example: where=1 with [a,b,c] gives a*x1 + b*x0.
    /// </summary>
    private static ProcessedFloat Process1(
      IEnumerable<double> input, IEnumerable<double> coefficients, int where)
    {
      var enumerable = coefficients as double[] ?? coefficients.ToArray();
      var length = enumerable.Length;
      var window = Window(input, where, length);
      var sum = window.Zip(enumerable, (f, d) => f*d).Sum();
      return new ProcessedFloat
      {
        position = where,
        result = sum
      };
    }

    private static ProcessedFloat Process1(
      IEnumerable<float> input, IEnumerable<double> coefficients, int where)
    {
      var enumerable = coefficients as double[] ?? coefficients.ToArray();
      var length = enumerable.Length;
      var window = Window(input, where, length);
      var sum = window.Zip(enumerable, (f, d) => f*d).Sum();
      return new ProcessedFloat
      {
        position = where,
        result = sum
      };
    }

    private static IEnumerable<double> Window(IEnumerable<double> input, int offset, int size)
    {
      var result = new List<double>();
      var values = input as double[] ?? input.ToArray();
      // Offset 10, size 4 takes indices 10 to 7; when offset ≤ size indices offset down to 0 are taken.
      var start = (offset - size > 0) ? offset - size : -1;
      for (var j = offset; j > start; j--)
      {
        result.Add(values[j]);
      }
      return result;
    }

    private static IEnumerable<float> Window(IEnumerable<float> input, int offset, int size)
    {
      var result = new List<float>();
      var enumerable = input as float[] ?? input.ToArray();
      // When offset ≤ size, indices offset down to 0 are taken, as in the double window.
      var start = (offset - size > 0) ? offset - size : -1;
      for (var j = offset; j > start; j--)
      {
        result.Add(enumerable[j]);
      }
      return result;
    }

    /// <summary>
    /// Each worker writes only its own index of the preallocated array, so no locking is needed.
    /// The output has one value per input sample.
    /// </summary>
    public static IEnumerable<double> ProcessParallel(IEnumerable<double> input, IEnumerable<double> coefficients)
    {
      var enumerable = input as double[] ?? input.ToArray();
      var result =
        Enumerable.Repeat(default(ProcessedFloat), enumerable.Length)
          .ToArray();
      var doubles = coefficients as double[] ?? coefficients.ToArray();
      // Caps the loop at 100 concurrent workers; the float overload leaves the scheduler's
      // default.
      var parallelOptions = new ParallelOptions {MaxDegreeOfParallelism = 100};
      Parallel.For(0, enumerable.Length, parallelOptions, i =>
      {
        var processedFloat = new ProcessedFloat
        {position = i, result = enumerable[i]};
        // If Process1 throws, the finally still stores the raw input sample in that slot, and the
        // exception still leaves Parallel.For wrapped in an AggregateException.
        try
        {
          processedFloat = Process1(enumerable, doubles, i);
        }
        finally
        {
          result[processedFloat.position] = processedFloat;
        }
      }
        );
      // The projection is lazy, but it runs over an array that is already complete.
      return result.Select(f => f.result);
    }

    /// <summary>
    /// Works like the double overload, converting float samples to double in the products.
    /// </summary>
    public static IEnumerable<double> ProcessParallel(IEnumerable<float> input, IEnumerable<double> coefficients)
    {
      var enumerable = input as float[] ?? input.ToArray();
      var result =
        Enumerable.Repeat(default(ProcessedFloat), enumerable.Length)
          .ToArray();
      var doubles = coefficients as double[] ?? coefficients.ToArray();
      Parallel.For(0, enumerable.Length, i =>
      {
        var processedFloat = new ProcessedFloat
        {position = i, result = enumerable[i]};
        try
        {
          processedFloat = Process1(enumerable, doubles, i);
        }
        finally
        {
          result[processedFloat.position] = processedFloat;
        }
      }
        );
      return result.Select(f => f.result);
    }

    /// <summary>
    /// Works like the double Process: the output length equals the coefficient count, and input
    /// samples past the output index are skipped.
    /// </summary>
    public static IEnumerable<double> Process(IEnumerable<float> input, IEnumerable<double> coefficients)
    {
      var floats = input as float[] ?? input.ToArray();
      var doubles = coefficients as double[] ?? coefficients.ToArray();
      var result = new double[doubles.Length];
      for (var i = 0; i < doubles.Length; i++)
      {
        var res = 0.0;

        for (var j = floats.Length - 1; j >= 0; j--)
        {
          if (i - j >= 0)
            res += floats.ToArray()[j]*doubles[i - j];
        }
        result[i] = res;
      }

      return result;
    }
  }
}
