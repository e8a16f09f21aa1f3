/*
 * All three getters append a fixed suffix to the protocol identifier and share one lookup against
 * StringProtocol's resource manager.
 */
namespace LorraZo.StringResource.StringHelpers {
    public class ProtocolStrings {
        private const string SUFFIX_TITLE = "_Title";
        private const string SUFFIX_NAME = "_Name";
        private const string SUFFIX_GOAL = "_Goal";
        
        public static string GetTitle(string obj) {
            // For obj "Intro" the key is "Intro_Title"; a null obj concatenates as empty, giving
            // "_Title".
            string key = obj + SUFFIX_TITLE;
            return GetProtocolString(key);
        }
        
        public static string GetName(string obj) {
            string key = obj + SUFFIX_NAME;
            return GetProtocolString(key);
        }
        
        public static string GetGoal(string obj) {
            string key = obj + SUFFIX_GOAL;
            return GetProtocolString(key);
        }
        
        private static string GetProtocolString(string key) {
            string str = StringProtocol.ResourceManager.GetString(key);
            // GetString yields null when no resource matches the key, including after culture
            // fallback.
            if ((str == null)) {
                str = string.Empty;
            }
            return str;
        }
    }
}
