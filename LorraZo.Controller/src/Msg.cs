/*
 * Holds one Messenger, created at type initialization and returned to every caller.
 */
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Controller
{
    public class Msg
    {
        private static readonly Messenger _messenger = new Messenger();

        public static Messenger Messenger
        {
            get { return _messenger; }
        }
    }
}
