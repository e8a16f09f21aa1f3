/*
 * The values the memory card driver (mcscm.dll, the MCard API) takes besides the PC/SC ones: how
 * MCardConnect connects, which memory card it talks to, and the attribute IDs of MCardGetAttrib
 * and MCardSetAttrib. ChipcardBase always connects in FORCED_MODE as an AT24C16 (2048-byte I2C
 * EEPROM card) and checks a card by reading its Features attribute. The stand-in in
 * stubs/chipcard uses the same numbers.
 */
namespace LorraZo.ChipCard.Service
{
    /// <summary>
    /// Connect mode of MCardConnect: NORMAL_MODE lets the driver detect the card type, FORCED_MODE
    /// uses the type given.
    /// </summary>
    public enum ConnectMode : uint
    {
        NORMAL_MODE = 0,
        FORCED_MODE = 1
    }

    /// <summary>
    /// Memory card types (I2C serial EEPROM cards).
    /// </summary>
    public enum MCardType : uint
    {
        MCARDTYPE_UNKNOWN = 0x00,
        MCARDTYPE_AT24C01ASC = 0x01,
        MCARDTYPE_AT24C02SC = 0x02,
        MCARDTYPE_AT24C04SC = 0x03,
        MCARDTYPE_AT24C08SC = 0x04,
        MCARDTYPE_AT24C16SC = 0x05,
        MCARDTYPE_AT24C32SC = 0x06,
        MCARDTYPE_AT24C64SC = 0x07
    }

    /// <summary>
    /// Attribute IDs of MCardGetAttrib / MCardSetAttrib. Each value is a 4-byte little-endian
    /// number: Features a bit set (0x1 readable, 0x2 writable), MemorySize the bytes of the card,
    /// PageSize the bytes of one write page, CardType the MCardType connected.
    /// </summary>
    public enum MCardAttribID : uint
    {
        Features = 0x0001,
        MemorySize = 0x0002,
        PageSize = 0x0003,
        CardType = 0x0004
    }
}
