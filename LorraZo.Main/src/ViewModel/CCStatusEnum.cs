/*
 * Outcome of a completed action: success, partly done or failure, with fixed numeric values 0 to
 * 2.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Status of a completed action
    /// </summary>
    public enum CCStatusEnum
    {
        SUCCESS = 0,
        PARTDONE = 1,
        FAIL = 2,
    }
}
