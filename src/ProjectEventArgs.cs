/*
 * Holds internal static strings, each read from the StreamInvoker lookup at a fixed index when the
 * type's static fields are initialized; the constructor does nothing, and the class has no other
 * behaviour.
 */
namespace DallaRex.SecurityInterface.Desktop
{
    internal sealed class ProjectEventArgs
    {
        public ProjectEventArgs()
        {
        }

        /// <summary>
        /// The fields are static but not readonly, so each holds its looked-up text unless other
        /// code assigns a new value.
        /// </summary>
        internal static string reason = StreamInvoker.IncreaseReference(1431);

        internal static string previousGenerator = StreamInvoker.IncreaseReference(1563);

        internal static string childAddress = StreamInvoker.IncreaseReference(1632);

        internal static string container = StreamInvoker.IncreaseReference(1914);

        internal static string parentFilter = StreamInvoker.IncreaseReference(1945);

        internal static string outputHandle = StreamInvoker.IncreaseReference(2004);

        internal static string nameID = StreamInvoker.IncreaseReference(2075);

        internal static string generator = StreamInvoker.IncreaseReference(696);

        internal static string urlCount = StreamInvoker.IncreaseReference(2088);

        internal static string currentCancel = StreamInvoker.IncreaseReference(2099);

        internal static string sessionID = StreamInvoker.IncreaseReference(2162);

        internal static string previousSession = StreamInvoker.IncreaseReference(2235);

        internal static string messageSet = StreamInvoker.IncreaseReference(2244);

        internal static string syncObjectLength = StreamInvoker.IncreaseReference(2305);
    }
}
