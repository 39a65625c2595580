/*
 * Concatenates a list of files byte for byte into one output file, in the order given. Input is
 * checked first, then the output is created or truncated and held exclusively while each input is
 * copied into it in turn.
 */
using System;
using System.IO;
using System.Linq;

namespace Miroria.Components.Shared
{
  public class FileEx
  {
    public static void MergeFiles(string[] inputFiles, String outFile)
    {
      // A null array and an empty array both fail here with the same exception type.
      if ((inputFiles == null) || (inputFiles.Count() == 0))
      {
        throw new ArgumentNullException("Input files error");
      }

      if (string.IsNullOrEmpty(outFile))
      {
        throw new ArgumentNullException("Output file error");
      }

      // FileMode.Create truncates an existing output file, and FileShare.None keeps other openers
      // out until all copying ends.
      using (FileStream fs = new FileStream(outFile, FileMode.Create, FileAccess.Write, FileShare.None))
      {
        foreach (string inputFile in inputFiles)
        {
          // Open each file and write it to the output
          if (!File.Exists(inputFile))
          {
            throw new FileNotFoundException(inputFile + " does not exist.");
          }

          using (FileStream inStream = System.IO.File.OpenRead(inputFile))
          {
            inStream.CopyTo(fs);
          }
        }
      }
    }

  }
}
