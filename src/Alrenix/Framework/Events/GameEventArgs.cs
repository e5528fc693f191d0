/*
 * Carries an arbitrary list of values with an event; handlers read them by position and loggers
 * turn them into text.
 */
using UnityEngine;

namespace Alrenix.Framework.Events
{
    public class GameEventArgs : System.EventArgs
    {
        private object[] args;

        public GameEventArgs(params object[] args)
        {
            this.args = args;
        }

        public object[] GetArgs()
        {
            return args;
        }

        public object GetArg(int index)
        {
            // An index at or past the end gives null, so a missing optional argument reads as
            // null.
            if (index < args.Length)
            {
                return args[index];
            }
            return null;
        }

        public string ArgsToString()
        {
            string strArgs = string.Empty;
            for (int i = 0; i < args.Length; i++)
            {
                if (i > 0)
                {
                    strArgs += ", ";
                }
                // Example: args ("a", 3) give "Arg 0: a, Arg 1: 3".
                strArgs += "Arg " + i + ": " + args[i].ToString();
            }
            return strArgs;
        }
    }
}
