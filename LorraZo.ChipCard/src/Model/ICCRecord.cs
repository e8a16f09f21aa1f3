/*
 * The contract every fixed-size card record fulfils. A record is a Sequential, Pack = 1 class or
 * struct whose marshalled bytes are its layout on the card, and whose last byte is its LRC (the XOR
 * of all bytes before it). ConvertBytes swaps the multi-byte fields between the card's big-endian
 * order and the PC's little-endian order; it runs after every read and before every write, and a
 * second call undoes the first.
 */
namespace LorraZo.ChipCard.Model
{
    /// <summary>
    /// One fixed-size record of a card table.
    /// </summary>
    public interface ICCRecord
    {
        /// <summary>
        /// Swaps the 16 and 32-bit fields between card and PC byte order. Single bytes stay as
        /// they are.
        /// </summary>
        void ConvertBytes();

        /// <summary>
        /// Marshalled size of the record in bytes, LRC byte included.
        /// </summary>
        int Size();

        /// <summary>
        /// The CCLrcErrorCode bit that a wrong LRC in this kind of record sets.
        /// </summary>
        CCLrcErrorCode LRCErrorCode { get; }
    }
}
