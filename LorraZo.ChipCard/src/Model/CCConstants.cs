/*
 * Holds fixed card values: the card size in bytes, an image version byte and a dimension set.
 */
namespace LorraZo.ChipCard.Model
{
    public class CCConstants
    {
        /// <summary>
        /// Size on the chipcard in byte.
        /// </summary>
        public const int CARD_SIZE = 2046;

        public const byte IMAGE_VERSION = 0x20;
		
		public const byte DIMENSION_SET = 0;
    }
}
