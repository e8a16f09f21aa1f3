/*
 * Reports how one step of background work ended: its step number, a success flag and any error
 * text.
 */
namespace LorraZo.Model
{
    public class BackgroundWorkerResult
    {
        public int Step { get; set; }
        public bool IsSuccess { get; set; }
        public string ErrorMsg { get; set; }
    }
}
