/*
 * Fixed limits of the client-mode card read.
 */
namespace LorraZo.Main
{
    public static class PrintCode
    {
        /// <summary>
        /// Number of tests of one patient on one day from which a test read in client mode is put
        /// on the excluded list instead of being passed on (the count includes the test just read).
        /// </summary>
        public const int MAX_TEST_ATTEMPT = 3;
    }
}
