/*
 * Reads the profile, HFP state number and state name from a GET STATE HFP reply and writes them
 * back in that order.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    using System.Text;

    #endregion

    public class StateGet : GetMessage
    {
        private readonly HFPState _f2MState;
        private readonly Profile _profile;
        private readonly string _stateName;

        internal Profile Profile
        {
            get { return _profile; }
        }

        internal HFPState F2MState
        {
            get { return _f2MState; }
        }

        internal string StateName
        {
            get { return _stateName; }
        }

        public StateGet(params string[] args)
        {
            // Any word other than HFP counts as SPP; for SPP the constructor stops, leaving the
            // state INITIALIZING and the name null.
            _profile = args[1] == Profile.HFP.ToString() ? Profile.HFP : Profile.SPP;

            if (_profile != Profile.HFP)
            {
                return;
            }

            // The number is cast without a range check, so values outside 0 to 6 give an unnamed
            // HFPState.
            _f2MState = (HFPState)int.Parse(args[2]);

            StringBuilder sb = new StringBuilder();

            // For GET STATE HFP 3, CONNECTED the tokens are STATE, HFP, 3, empty, CONNECTED, so
            // the name starts at index 4 and becomes CONNECTED with a trailing space.
            for (int i = 4; i < args.Length; i++)
            {
                sb.Append(args[i].ToUpper().Trim());
                sb.Append(" ");
            }

            _stateName = sb.ToString();
        }

        public override string GetString()
        {
            return string.Format("{0} {1} {2} {3} {4}",
                base.GetString(),
                "STATE",
                _profile,
                (int)_f2MState,
                _stateName);
        }
    }
}
