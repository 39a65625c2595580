using System.IO;

namespace Welsaro.Components.AudioServer.Classes_Internal
{
   public static class AudioServerFileConverter
   {

      private enum FileType { LinearPCM = 0, MuLaw, Unknown }

      /// <summary>
      /// Reads every sample after the header. Returns null for an unrecognised format and a
      /// one-element array for an empty file.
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

            // Sized by the bytes left, whatever the rate and length of the recording.
            temp = new short[(fs.Length - fs.Position) / 2];

            for (int i = 0; i < temp.Length; i++)
            {
               temp[i] = reader.ReadInt16();
            }
         }
         else if (fileType == FileType.MuLaw)
         {
            // skip past header
            reader.ReadBytes(headerOffsetCompressed - exponentOffset);
            // One sample per byte left.
            temp = new short[fs.Length - fs.Position];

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
