using System;
using System.Collections.Generic;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Carries key/value settings and any error; the dictionary is stored as given, so changes by
    /// the caller show through.
    /// </summary>
    internal sealed class DictionaryEventArgs : EventArgs
    {
        internal Dictionary<string, string> values;
        internal Exception error;

        internal DictionaryEventArgs(Dictionary<string, string> values, Exception error)
            : base()
        {
            this.values = values;
            this.error = error;
        }

        public Dictionary<string, string> Values
        {
            get
            {
                return values;
            }
        }

        public Exception Error
        {
            get
            {
                return error;
            }
        }
    }
}
