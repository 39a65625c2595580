/*
 * Builds a startup event from split words, keeping every word from the third on as uppercase text
 * shown after WA STARTUP.
 */
using System;
using System.Linq;
using System.Text;
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class WAStartupEvent : EventMessage
    {
        private readonly string _comment;
        internal string Comment { get { return _comment; } }

        public WAStartupEvent(params string[] args) : base()
        {
            var btModuleEvent = new StringBuilder();

            // Each word from index 2 on is uppercased, trimmed and followed by a space, so {a, b,
            // c} gives "C "; fewer than three words leave it empty.
            for (var i = 2; i < args.Length; ++i)
            {
                btModuleEvent.Append(args[i].ToUpper().Trim());
                btModuleEvent.Append(" ");
            }

            _comment = btModuleEvent.ToString();
        }

        public override string GetString()
        {
            return string.Format("{0} {1}{2}", base.GetString(), "WA STARTUP", _comment);
        }
    }
}
