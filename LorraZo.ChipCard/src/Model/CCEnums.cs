/*
 * The values the card itself stores. Each enum is as wide as the card field that holds it (a byte,
 * or a ushort for the LRC error mask), so a record field of one of these types marshals to exactly
 * that many bytes. The values inside bit-packed bytes are kept unshifted, at the bit positions the
 * record properties mask out (for example CCExerciseType in bits 6 and 7 of EXERCISE2.bNumSeries).
 * CCConvert maps each of them to and from the program's LorraZo.Model.Enums counterpart by name.
 */
using System;

namespace LorraZo.ChipCard.Model
{
    /// <summary>
    /// Table types of the TAT directory (TAT.bTableType) and of APPARAAT2/APPARAATDEF.bTableType,
    /// where the latter names the series table a machine uses. The five series tables have the
    /// values that Enums.SeriesType gives them (2, 8, 14, 17, 20); the other tables fill the
    /// numbers in between in the order ChipcardModule lists them. 6, 7, 12 and 13 are unused.
    /// </summary>
    public enum CCTableType : byte
    {
        TAB_BEHANDELING = 0,
        TAB_VERWIJZING = 1,
        TAB_SERIE = 2,
        TAB_EXERCISE2 = 3,
        TAB_OEFTEKST = 4,
        TAB_RANGE = 5,
        TAB_SERIECYCLE = 8,
        TAB_KLANT = 9,
        TAB_ENDYN_STRING = 10,
        TAB_APPARAAT2 = 11,
        TAB_SERIEMILL = 14,
        TAB_KLANTINFO = 15,
        TAB_MILL_STRING = 16,
        TAB_SERIECARDIO = 17,
        TAB_KLANTINFO2 = 18,
        TAB_APPARAATDEF = 19,
        TAB_SERIEMOTION = 20
    }

    /// <summary>
    /// Card type, kept in bits 0 to 6 of CARDHEADER.bCardType; the values follow Enums.CardType.
    /// </summary>
    public enum CCCardType : byte
    {
        INIT = 0,
        INTAKE = 1,
        ONE_TREAT = 2,
        MULTI_TREAT = 3,
        SERVICE = 4,
        LOC_DEFINE = 5
    }

    /// <summary>
    /// CARDHEADER.bDataState; the values follow Enums.CardDataState. WRITTEN means data waiting to
    /// be collected, READ that the PC has collected it, INITIAL a card with nothing new on it.
    /// </summary>
    public enum CCDataState : byte
    {
        READ = 1,
        WRITTEN = 2,
        INITIAL = 3,
        INVALID = 4
    }

    /// <summary>
    /// One bit per kind of record; ChipcardModule ORs the codes of every record whose LRC fails
    /// and LRCErrorsList reads the mask back bit by bit. ERR_NO (0) means the LRC matched.
    /// </summary>
    [Flags]
    public enum CCLrcErrorCode : ushort
    {
        ERR_NO = 0x0000,
        ERR_CARDHEADER = 0x0001,
        ERR_TAT = 0x0002,
        ERR_SERIE = 0x0004,
        ERR_EXERCISE = 0x0008,
        ERR_BEHANDELING = 0x0010,
        ERR_VERWIJZING = 0x0020,
        ERR_APPARAAT = 0x0040,
        ERR_ENDYN_STRING = 0x0080,
        ERR_KLANT = 0x0100,
        ERR_RANGE = 0x0200,
        ERR_OEFTEKST = 0x0400
    }

    /// <summary>
    /// Bit 7 of KLANT.bAge.
    /// </summary>
    public enum CCClientSex : byte
    {
        MALE = 0x00,
        FEMALE = 0x80
    }

    /// <summary>
    /// Bits 6 and 7 of EXERCISE2.bNumSeries (mask 0xC0), unshifted.
    /// </summary>
    public enum CCExerciseType : byte
    {
        TRAIN_POWER = 0x00,
        WARMING_UP = 0x40,
        COOLING_DOWN = 0x80
    }

    /// <summary>
    /// Bits 4 and 5 of EXERCISE2.bVar (mask 0x30), unshifted: the number of decimals shown.
    /// </summary>
    public enum CCExercisePrecision : byte
    {
        ZERO = 0x00,
        ONE = 0x10,
        TWO = 0x20,
        THREE = 0x30
    }

    /// <summary>
    /// Bits 0 and 1 of EXERCISE2.bVar (mask 0x03).
    /// </summary>
    public enum CCProgressionType : byte
    {
        NONE = 0x00,
        LOAD = 0x01,
        REPS = 0x02,
        BOTH = 0x03
    }

    /// <summary>
    /// ENDYN_STRING.bStringID; the values follow Enums.EndynStringID.
    /// </summary>
    public enum CCEndynStringID : byte
    {
        TO_PC = 1,
        STOP = 2,
        DAY = 3,
        READONLY = 4
    }

    /// <summary>
    /// MILL_STRING.bStringID; the values follow Enums.MillStringID.
    /// </summary>
    public enum CCMillStringID : byte
    {
        // popup message option
        REMOVE = 1,
        CONFIRM = 2,
        CANCEL = 3,
        GOTOPC = 4,
        CARDERROR = 5,
        EOD = 6,
        // exercise name
        EXER_HR_CONCONI = 70,
        EXER_V_UKK = 71,
        // UKK result levels
        UKK_RES_LEVEL = 100,
        UKK_RES_ZEER_SLECHT = 101,
        UKK_RES_SLECHT = 102,
        UKK_RES_GEMIDDELD = 103,
        UKK_RES_GOED = 104,
        UKK_RES_ZEER_GOED = 105,
        HR_FLIKKER = 106,
        V_FLIKKER = 107,
        V_PAUSE = 108
    }
}
