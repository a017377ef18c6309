using System;
using System.Diagnostics;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Carries a process and its error; Handled lets a listener mark it dealt with.
    /// </summary>
    internal sealed class ProcessEventArgs : EventArgs
    {
        internal Process process;
        internal Exception error;
        internal bool handled;

        internal ProcessEventArgs(Process process, Exception error)
            : base()
        {
            // The starting value of Handled is read from the constant table at offset 1024,
            // nonzero meaning true.
            handled = ConstantTable.GetInt32(1024) != 0;
            this.process = process;
            this.error = error;
        }

        public Process Process
        {
            get
            {
                return process;
            }
        }

        public Exception Error
        {
            get
            {
                return error;
            }
        }

        public bool Handled
        {
            get
            {
                return handled;
            }

            set
            {
                handled = value;
            }
        }
    }
}
