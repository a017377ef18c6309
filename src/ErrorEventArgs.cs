using System;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Carries an error and the choices a handler makes about it: retry, stay silent, show a
    /// dialog, log it.
    /// </summary>
    internal sealed class ErrorEventArgs : EventArgs
    {
        internal bool success;
        internal bool retry;
        internal bool silent;
        internal Exception error;
        /// <summary>
        /// showDialog and logError are static, so setting them through any instance changes them
        /// for all instances.
        /// </summary>
        internal static bool showDialog;
        internal static bool logError;
        public string title;
        public string message;
        public string details;

        /// <summary>
        /// Defaults come from the constant table: a nonzero value at offset 1016 or 1020 turns the
        /// option on.
        /// </summary>
        static ErrorEventArgs()
        {
            showDialog = ConstantTable.GetInt32(1016) != 0;
            logError = ConstantTable.GetInt32(1020) != 0;
        }

        /// <summary>
        /// Read-only; only code inside the assembly can set success or error.
        /// </summary>
        public bool Success
        {
            get
            {
                return success;
            }
        }

        public bool Retry
        {
            get
            {
                return retry;
            }

            set
            {
                retry = value;
            }
        }

        public bool Silent
        {
            get
            {
                return silent;
            }

            set
            {
                silent = value;
            }
        }

        public Exception Error
        {
            get
            {
                return error;
            }
        }

        public bool ShowDialog
        {
            get
            {
                return showDialog;
            }

            set
            {
                showDialog = value;
            }
        }

        public bool LogError
        {
            get
            {
                return logError;
            }

            set
            {
                logError = value;
            }
        }
    }
}
