/*
 * Static helpers that talk HTTP to an audio server. ValidateHttpSettings probes the base URI with
 * its embedded credentials, and ReadPage downloads an HTML listing. GetPageDirectories and
 * GetDirectoryFileList scan such a listing with regular expressions for folder and file links.
 * Both scanners upper-case the page first, so their patterns look for upper-case tags, and each
 * object they build is tied to the URI that was read.
 */
using System.Net;
using System.IO;
using System;
using System.Text.RegularExpressions;
using Miroria.Components.Shared;
using Welsaro.Components.WaveData;
using System.Collections.Generic;
using Welsaro.Components.AudioServer.Classes_Internal;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Welsaro.Components.AudioServer
{
    static class AudioServerUtils
    {
        static internal bool ValidateHttpSettings(Uri baseUri)
        {
            bool validated = false;          
            // If a file exists at the path taken from the shared settings, the network check is
            // skipped and success is reported.
            if (File.Exists(SharedCompnentInfo.Instance.ByPassAudioServerValidation))
            {
                return true;
            }

            // Expects user info of the form user:password; the halves are used as they appear in
            // the URI, without the unescaping that ReadPage applies.
            string[] usernamepassword = baseUri.UserInfo.Split(':');
            WebClient webClient = new WebClient();
            webClient.Credentials = new NetworkCredential(usernamepassword[0], usernamepassword[1]);
            Stream inStream = null;
            try
            {
                inStream = webClient.OpenRead(baseUri);
                if (inStream != null)
                {
                    validated = true;
                }
            }
            catch (Exception ex)
            {
                // Only an error whose message mentions 401, a rejected login, becomes false; any
                // other failure propagates to the caller.
                if (ex.Message.Contains("401"))
                {
                    validated = false;
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                if (inStream != null)
                {
                    inStream.Close();
                    inStream.Dispose();
                }
                if (webClient != null)
                {
                    webClient.Dispose();
                }
            }
            return validated;
        }

        static internal List<AudioServerDirectory> GetPageDirectories(Uri pageUri)
        {
            List<AudioServerDirectory> directoryList = new List<AudioServerDirectory>();

            string pageHTML = ReadPage(pageUri);
            // Because of the upper-casing, DNIS and ANI values come back upper-case, e.g. a folder
            // with ANI abc yields ABC.
            pageHTML = pageHTML.ToUpper();

            // Standard servers need a DNIS of four or more digits, while HD servers also allow
            // letters, plus and asterisk; either way the link must look like dnis-ani-MMDD/ with a
            // four-digit date.
            string pattern = @"<A HREF=""(?'dnis'\d{4,})-(?'ani'[+a-zA-Z0-9]*)-(?'date'\d{4})/"">";
            if (SharedCompnentInfo.Instance.IsHDServer)
                pattern = @"<A HREF=""(?'dnis'[*+a-zA-Z0-9]*)-(?'ani'[+a-zA-Z0-9]*)-(?'date'\d{4})/"">";
            Regex directoryRE = new Regex(pattern);

            foreach (Match directoryMatch in directoryRE.Matches(pageHTML))
            {
                string dnis = directoryMatch.Groups["dnis"].Value;
                string ani = directoryMatch.Groups["ani"].Value ?? string.Empty;
                // The four date digits split into month then day; the folder name carries no year.
                string month = directoryMatch.Groups["date"].Value.Substring(0, 2);
                string day = directoryMatch.Groups["date"].Value.Substring(2, 2);
                directoryList.Add(new AudioServerDirectory(pageUri, dnis, ani, month, day));
            }
            return directoryList;
        }

        internal static List<AudioServerFileSpec> GetDirectoryFileList(AudioServerDirectory aDirectory)
        {
            var fileList = new List<AudioServerFileSpec>();

            string pageHTML = ReadPage(aDirectory.FolderUri);
            pageHTML = pageHTML.ToUpper();
            // File links carry a six-digit date and a six-digit time after DNIS and ANI; the
            // pattern stops there, so the .wav extension is not checked and AudioServerFileSpec
            // adds it back.
            Regex directoryRE = new Regex(@"<A HREF=""(?'dnis'\d{4,})-(?'ani'[+a-zA-Z0-9]*)-(?'date'\d{6})-(?'time'\d{6})");

            foreach (Match directoryMatch in directoryRE.Matches(pageHTML))
            {
                string dnis = directoryMatch.Groups["dnis"].Value;
                string ani = directoryMatch.Groups["ani"].Value ?? string.Empty;
                string monthDayYear = directoryMatch.Groups["date"].Value;
                string hourMinuteSecond = directoryMatch.Groups["time"].Value;
                fileList.Add(new AudioServerFileSpec(aDirectory, monthDayYear, hourMinuteSecond));
            }
            return fileList;
        }

        internal static string ReadPage(Uri pageUri)
        {
            // Splits at the first colon only, so a password containing a colon stays whole; both
            // halves are unescaped because Uri keeps user info percent-encoded.
            string[] usernamepassword = pageUri.UserInfo.Split(new[] { ':' }, 2);

            WebClient webClient = new WebClient
            {
                Credentials = new NetworkCredential(Uri.UnescapeDataString(usernamepassword[0]), Uri.UnescapeDataString(usernamepassword[1]))
            };

            string pageHTML = webClient.DownloadString(pageUri);
            webClient.Dispose();
            return pageHTML;
        }
    }
}
