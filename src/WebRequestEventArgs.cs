using System;
using System.Net;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// Carries a web request and any error raised while handling it; either may be null.
    /// </summary>
    internal sealed class WebRequestEventArgs : EventArgs
    {
        internal HttpWebRequest request;
        internal Exception error;

        internal WebRequestEventArgs(HttpWebRequest request, Exception error)
            : base()
        {
            this.request = request;
            this.error = error;
        }

        public HttpWebRequest Request
        {
            get
            {
                return request;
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
