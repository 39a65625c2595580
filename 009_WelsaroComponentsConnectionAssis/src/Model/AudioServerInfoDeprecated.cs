/*
 * Immutable record of an audio server's URL, username, password and a validity flag. All values
 * are set once in the constructor and cannot be changed afterwards.
 */
using System;

namespace Welsaro.Components.ConnectionAssistant.Model
{
    public class AudioServerInfoDeprecated
    {
        public AudioServerInfoDeprecated(bool isValid, String url, String username, String password)
        {
            IsValid = isValid;
            URL = url;
            Username = username;
            Password = password;
        }

        public bool IsValid { get; private set; }
        public String URL { get; private set; }
        public String Username { get; private set; }
        public String Password { get; private set; }
    }
}
