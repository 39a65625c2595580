using System.IO;

namespace Welsaro.Components.AudioServer.Classes_Internal
{
   public static class AudioServerFileConverter
   {

      private enum FileType { LinearPCM = 0, MuLaw, Unknown }

      /// <summary>
      /// Reads at most 10 seconds of audio into a fixed-size array; a shorter file makes the reader
      /// throw at end of stream. Returns null for an unrecognised format and a one-element array
      /// for an empty file.
      /// </summary>
      public static short[] FileToShortArray(string fileName)
      {
         // Base magnitude for each of the 8 mu-law exponent segments; a decoded sample is this
         // base plus the mantissa shifted by exponent + 3.
         short[] pntBase = { 0, 0x84, 0x18C, 0x39C, 0x7BC, 0xFFC, 0x207C, 0x417C };
         short sign, exponent, mantissa, sample;

         const int exponentOffset = 21;
         const int headerOffsetUncompressed = 44;
         const int headerOffsetCompressed = 58;

         FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

         if (fs.Length <= 0)
         {
            fs.Close();
            short[] tmp = new short[1];
            return tmp; // return an array with 1 element so no error occurs
         }

         BinaryReader reader = new BinaryReader(fs);

         FileType fileType;
         // The format code is the 21st byte of the header; 1 means linear PCM and 7 means mu-law.
         switch (reader.ReadBytes(exponentOffset)[exponentOffset - 1])
         {
            case 0x1:
               fileType = FileType.LinearPCM;
               break;
            case 0x7:
               fileType = FileType.MuLaw;
               break;
            default:
               fileType = FileType.Unknown;
               break;
         }

         short[] temp;
         if (fileType == FileType.LinearPCM)
         {
            reader.ReadBytes(3);
            uint sampleRate = reader.ReadUInt32();
            // After the 21 bytes read, 3 skipped and 4 for the rate, 44 - 21 - 7 = 16 bytes remain
            // before the sample data.
            reader.ReadBytes(headerOffsetUncompressed - exponentOffset - 7);

            if (sampleRate == 8000)
            {
               // enough to read 10 seconds at 8000Hz
               temp = new short[80000];
            }
            else
            {
               // enough to read 10 seconds at 16000Hz
               temp = new short[160000];
            }

            for (int i = 0; i < temp.Length; i++)
            {
               temp[i] = reader.ReadInt16();
            }
         }
         else if (fileType == FileType.MuLaw)
         {
            // skip past header
            reader.ReadBytes(headerOffsetCompressed - exponentOffset);
            // Mu-law is always sized for 8000 Hz, so 80000 samples.
            temp = new short[80000];

            for (int i = 0; i < temp.Length; i++)
            {
               // Stored bytes are bit-inverted; for example a stored 0x7F becomes 0x80 after
               // inversion (sign set, exponent 0, mantissa 0), so sample = -(0 + 0) = 0.
               short mulawSample = (short)(~reader.ReadByte());
               sign = (short)(mulawSample & 0x80);
               exponent = (short)((mulawSample >> 4) & 0x07);
               mantissa = (short)(mulawSample & 0x0F);
               sample = (short)(pntBase[exponent] + (mantissa << (exponent + 3)));
               if (sign != 0) sample = (short)-sample;

               temp[i] = sample;
            }
         }
         else
         {
            temp = null;
         }
         fs.Close();
         reader.Close();

         return temp;
      }

   }
}
