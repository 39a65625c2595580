/*
 * Parses a GET STATE reply split into words. args[1] selects HFP, and any other value means SPP
 * and stops parsing. For HFP, args[2] is the numeric state, and int.Parse throws if it is
 * non-numeric.
 */
using System.Text;

namespace Welsaro.Components.BTModule
{
    public class StateGet:GetMessage
    {
        private readonly HFPState _f2mState;
        private readonly Profile _profile;
        private readonly string _stateName;

        internal Profile Profile
        {
            get { return _profile; }
        }

        internal HFPState F2MState
        {
            get { return _f2mState; }
        }

        internal string StateName
        {
            get { return _stateName; }
        }

        public StateGet(params string[] args)
        {
            _profile = args[1] == "HFP" ? Profile.HFP : Profile.SPP;

            if (_profile != Profile.HFP) return;

            _f2mState = (HFPState)int.Parse(args[2]);

            var sb = new StringBuilder();
            // args[3] is skipped. Each later word is uppercased and followed by one space, so the
            // name keeps a trailing space: {"STATE","HFP","2","-","CONNECTED"} gives "CONNECTED ".
            for (var i = 4; i < args.Length; i++)
            {
                sb.Append(args[i].ToUpper().Trim());
                sb.Append(" ");
            }
            _stateName = sb.ToString();
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2} {3} {4}", base.GetString(), "STATE", _profile, (int)_f2mState, _stateName);
        }
    }
}
