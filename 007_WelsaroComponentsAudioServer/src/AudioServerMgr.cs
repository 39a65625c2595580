/*
 * Keeps the list of users registered against one host and protocol, and adds a user only after it
 * passes ValidateSettings. GetUser does a linear, case-sensitive search by username. AddUser
 * reuses a user found that way instead of building a new one, so a repeated name keeps its
 * original password and protocol.
 */
using System.Collections.Generic;

namespace Welsaro.Components.AudioServer
{
    public class AudioServerMgr
    {
        private readonly string host;
        private readonly string name;
        private bool ftpPASV;
        private int ftpPort;
        private readonly List<AudioServerUser> userList;
        private Protocol protocol;

        public AudioServerMgr(string aHost, Protocol aProtocol)
            : this(aHost, aProtocol, 21, false, string.Empty) { }

        public AudioServerMgr(string aHost, Protocol aProtocol, int aFtpPort, bool aFtpPasvFlag, string friendlyName)
        {
            host = aHost;
            protocol = aProtocol;
            ftpPort = aFtpPort;
            ftpPASV = aFtpPasvFlag;
            name = friendlyName;
            userList = new List<AudioServerUser>();
        }

        public List<AudioServerUser> UserList
        {
            get { return userList; }
        }

        public AudioServerUser AddUser(string aUsername, string aPassword, Protocol aProtocol)
        {
            AudioServerUser user = GetUser(aUsername);
            if (user == null)
            {
                user = new AudioServerUser(host, aUsername, aPassword, aProtocol);
            }
            // Validation may send a network request, and it throws AudioServerException on any
            // error other than a rejected login; a user whose check returns false is still
            // returned but not added.
            user.ValidateSettings();
            if (user.SettingsValid && !userList.Contains(user))
                userList.Add(user);
            return user;
        }

        public AudioServerUser GetUser(string username)
        {
            AudioServerUser user = null;
            foreach (var audioserveruser in userList)
            {
                if (audioserveruser.Username == username)
                {
                    user = audioserveruser;
                    break;
                }
            }
            return user;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
