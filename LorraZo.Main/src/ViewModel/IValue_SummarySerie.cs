/*
 * Requires a readable and writable integer SeqNr on each implementer.
 */
using LorraZo.Common;

namespace LorraZo.Main.ViewModel
{
    public interface IValue_SummarySerie
    {
        int SeqNr { get; set; }
    }
}
