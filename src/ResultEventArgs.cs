using System;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Carries a yes/no outcome and the error, if any, that came with it.
    /// </summary>
    internal sealed class ResultEventArgs : EventArgs
    {
        internal bool result;
        internal Exception error;

        public ResultEventArgs(bool result, Exception error)
            : base()
        {
            this.result = result;
            this.error = error;
        }

        public bool Result
        {
            get
            {
                return result;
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
