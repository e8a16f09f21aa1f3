/*
 * Translates enumeration values between the application's Model.Enums types and the card-side CC
 * enums. Most pairs have one method for each direction. The EndynStringID and MillStringID methods
 * only go towards the card. Each method matches members by name in a switch. Any value without a
 * matching case goes to a fixed fallback instead of throwing, so a bad or unexpected value is
 * silently replaced. A round trip keeps the original value only for the listed members. All
 * methods are internal and static, so callers inside this assembly use them without an instance.
 */
using LorraZo.ChipCard.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.ChipCard.Helpers
{
    /// <summary>
    /// Converts ChipCard classes to LorraZo classes and vv.
    /// Used for (enum) values that are not the same between LorraZo,  ChipCard and PC.
    /// </summary>
    public class CCConvert
    {
        /// <summary>
        /// Maps the six listed card types to the card-side members of the same name.
        /// </summary>
        internal static CCCardType ConvertCardType(CardType input)
        {
            CCCardType result;
            switch(input)
            {
                case CardType.INIT:
                    result = CCCardType.INIT;
                    break;
                case CardType.INTAKE:
                    result = CCCardType.INTAKE;
                    break;
                case CardType.LOC_DEFINE:
                    result = CCCardType.LOC_DEFINE;
                    break;
                case CardType.MULTI_TREAT:
                    result = CCCardType.MULTI_TREAT;
                    break;
                case CardType.ONE_TREAT:
                    result = CCCardType.ONE_TREAT;
                    break;
                case CardType.SERVICE:
                    result = CCCardType.SERVICE;
                    break;
                // An unlisted CardType, such as an integer cast to the enum that names no member,
                // becomes CCCardType.INIT and is then read back as CardType.INIT.
                default:
                    result = CCCardType.INIT;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This is the reverse of the mapping above, for the same six names.
        /// </summary>
        internal static CardType ConvertCardType(CCCardType input)
        {
            CardType result;
            switch (input)
            {
                case CCCardType.INIT:
                    result = CardType.INIT;
                    break;
                case CCCardType.INTAKE:
                    result = CardType.INTAKE;
                    break;
                case CCCardType.LOC_DEFINE:
                    result = CardType.LOC_DEFINE;
                    break;
                case CCCardType.MULTI_TREAT:
                    result = CardType.MULTI_TREAT;
                    break;
                case CCCardType.ONE_TREAT:
                    result = CardType.ONE_TREAT;
                    break;
                case CCCardType.SERVICE:
                    result = CardType.SERVICE;
                    break;
                // Any other CCCardType read from a card is reported as CardType.INIT, so an
                // unknown card type looks the same as an init card.
                default:
                    result = CardType.INIT;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps the four data states to the card-side members of the same name.
        /// </summary>
        internal static CCDataState ConvertCardDataState(CardDataState input)
        {
            CCDataState result;
            switch(input)
            {
                case CardDataState.INITIAL:
                    result = CCDataState.INITIAL;
                    break;
                case CardDataState.INVALID:
                    result = CCDataState.INVALID;
                    break;
                case CardDataState.READ:
                    result = CCDataState.READ;
                    break;
                case CardDataState.WRITTEN:
                    result = CCDataState.WRITTEN;
                    break;
                // An unlisted state is written as INITIAL and cannot be told apart from a real
                // initial state.
                default:
                    result = CCDataState.INITIAL;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This is the reverse of the state mapping, with the same four names.
        /// </summary>
        internal static CardDataState ConvertCardDataState(CCDataState input)
        {
            CardDataState result;
            switch(input)
            {
                case CCDataState.INITIAL:
                    result = CardDataState.INITIAL;
                    break;
                case CCDataState.INVALID:
                    result = CardDataState.INVALID;
                    break;
                case CCDataState.READ:
                    result = CardDataState.READ;
                    break;
                case CCDataState.WRITTEN:
                    result = CardDataState.WRITTEN;
                    break;
                default:
                    result = CardDataState.INITIAL;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only MALE and FEMALE have their own case.
        /// </summary>
        internal static CCClientSex ConvertClientSex(Gender input)
        {
            CCClientSex result;
            switch(input)
            {
                case Gender.MALE:
                    result = CCClientSex.MALE;
                    break;
                case Gender.FEMALE:
                    result = CCClientSex.FEMALE;
                    break;
                // Any other Gender value, including an undefined cast integer, is stored on the
                // card as MALE.
                default:
                    result = CCClientSex.MALE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// The cases are listed FEMALE first, which does not affect the result.
        /// </summary>
        internal static Gender ConvertClientSex(CCClientSex input)
        {
            Gender result;
            switch(input)
            {
                case CCClientSex.FEMALE:
                    result = Gender.FEMALE;
                    break;
                case CCClientSex.MALE:
                    result = Gender.MALE;
                    break;
                // An unrecognised card value is reported as Gender.MALE.
                default:
                    result = Gender.MALE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps the four progression kinds: NONE, LOAD, REPS and BOTH.
        /// </summary>
        internal static CCProgressionType ConvertProgressionType(ProgressionType input)
        {
            CCProgressionType result;
            switch(input)
            {
                case ProgressionType.NONE:
                    result = CCProgressionType.NONE;
                    break;
                case ProgressionType.LOAD:
                    result = CCProgressionType.LOAD;
                    break;
                case ProgressionType.REPS:
                    result = CCProgressionType.REPS;
                    break;
                case ProgressionType.BOTH:
                    result = CCProgressionType.BOTH;
                    break;
                // An unlisted value falls back to NONE, so the card then records no progression.
                default:
                    result = CCProgressionType.NONE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This is the reverse progression mapping, with the same four names.
        /// </summary>
        internal static ProgressionType ConvertProgressionType(CCProgressionType input)
        {
            ProgressionType result;
            switch (input)
            {
                case CCProgressionType.NONE:
                    result = ProgressionType.NONE;
                    break;
                case CCProgressionType.LOAD:
                    result = ProgressionType.LOAD;
                    break;
                case CCProgressionType.REPS:
                    result = ProgressionType.REPS;
                    break;
                case CCProgressionType.BOTH:
                    result = ProgressionType.BOTH;
                    break;
                default:
                    result = ProgressionType.NONE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps precision levels ZERO to THREE by name.
        /// </summary>
        internal static CCExercisePrecision ConvertExercisePrecision(ExercisePrecision input)
        {
            CCExercisePrecision result;
            switch(input)
            {
                case ExercisePrecision.ZERO:
                    result = CCExercisePrecision.ZERO;
                    break;
                case ExercisePrecision.ONE:
                    result = CCExercisePrecision.ONE;
                    break;
                case ExercisePrecision.TWO:
                    result = CCExercisePrecision.TWO;
                    break;
                case ExercisePrecision.THREE:
                    result = CCExercisePrecision.THREE;
                    break;
                // Unlike most fallbacks here, this one is not the first listed member. An unlisted
                // precision becomes ONE, not ZERO.
                default:
                    result = CCExercisePrecision.ONE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This is the reverse precision mapping.
        /// </summary>
        internal static ExercisePrecision ConvertExercisePrecision(CCExercisePrecision input)
        {
            ExercisePrecision result;
            switch (input)
            {
                case CCExercisePrecision.ZERO:
                    result = ExercisePrecision.ZERO;
                    break;
                case CCExercisePrecision.ONE:
                    result = ExercisePrecision.ONE;
                    break;
                case CCExercisePrecision.TWO:
                    result = ExercisePrecision.TWO;
                    break;
                case CCExercisePrecision.THREE:
                    result = ExercisePrecision.THREE;
                    break;
                // An unrecognised card precision is also reported as ONE, the same fallback as the
                // other direction.
                default:
                    result = ExercisePrecision.ONE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps the application's TrainStage values to the card's exercise type of the same name:
        /// TRAIN_POWER, WARMING_UP and COOLING_DOWN.
        /// </summary>
        internal static CCExerciseType ConvertExerciseType(TrainStage input)
        {
            CCExerciseType result;
            switch(input)
            {
                case TrainStage.TRAIN_POWER:
                    result = CCExerciseType.TRAIN_POWER;
                    break;
                case TrainStage.WARMING_UP:
                    result = CCExerciseType.WARMING_UP;
                    break;
                case TrainStage.COOLING_DOWN:
                    result = CCExerciseType.COOLING_DOWN;
                    break;
                // An unlisted stage is written as TRAIN_POWER.
                default:
                    result = CCExerciseType.TRAIN_POWER;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This is the reverse exercise type mapping, back to TrainStage.
        /// </summary>
        internal static TrainStage ConvertExerciseType(CCExerciseType input)
        {
            TrainStage result;
            switch (input)
            {
                case CCExerciseType.TRAIN_POWER:
                    result = TrainStage.TRAIN_POWER;
                    break;
                case CCExerciseType.WARMING_UP:
                    result = TrainStage.WARMING_UP;
                    break;
                case CCExerciseType.COOLING_DOWN:
                    result = TrainStage.COOLING_DOWN;
                    break;
                default:
                    result = TrainStage.TRAIN_POWER;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps each series kind to its card table type, for example SERIES_CYCLE to
        /// TAB_SERIECYCLE; the two enums give the series tables the same numbers.
        /// </summary>
        internal static CCTableType ConvertSeriesType(SeriesType input)
        {
            CCTableType result;
            switch(input)
            {
                case SeriesType.SERIES_STRENGTH:
                    result = CCTableType.TAB_SERIE;
                    break;
                case SeriesType.SERIES_CARDIO:
                    result = CCTableType.TAB_SERIECARDIO;
                    break;
                case SeriesType.SERIES_CYCLE:
                    result = CCTableType.TAB_SERIECYCLE;
                    break;
                case SeriesType.SERIES_MILL:
                    result = CCTableType.TAB_SERIEMILL;
                    break;
                case SeriesType.SERIES_MOTION:
                    result = CCTableType.TAB_SERIEMOTION;
                    break;
                // An unlisted series kind is written as TAB_SERIE.
                default:
                    result = CCTableType.TAB_SERIE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only the five series tables have a case here.
        /// </summary>
        internal static SeriesType ConvertSeriesType(CCTableType input)
        {
            SeriesType result;
            switch (input)
            {
                case CCTableType.TAB_SERIE:
                    result = SeriesType.SERIES_STRENGTH;
                    break;
                case CCTableType.TAB_SERIECARDIO:
                    result = SeriesType.SERIES_CARDIO;
                    break;
                case CCTableType.TAB_SERIECYCLE:
                    result = SeriesType.SERIES_CYCLE;
                    break;
                case CCTableType.TAB_SERIEMILL:
                    result = SeriesType.SERIES_MILL;
                    break;
                case CCTableType.TAB_SERIEMOTION:
                    result = SeriesType.SERIES_MOTION;
                    break;
                // Any other CCTableType becomes SeriesType.SERIES_STRENGTH, so a table that is not
                // one of the five series tables would be read as a plain series.
                default:
                    result = SeriesType.SERIES_STRENGTH;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This mapping goes only towards the card and has no method for the reverse direction. It
        /// covers TO_PC, STOP, DAY and READONLY.
        /// </summary>
        internal static CCEndynStringID ConvertEndynStringID(EndynStringID input)
        {
            CCEndynStringID result;
            switch(input)
            {
                case EndynStringID.TO_PC:
                    result = CCEndynStringID.TO_PC;
                    break;
                case EndynStringID.STOP:
                    result = CCEndynStringID.STOP;
                    break;
                case EndynStringID.DAY:
                    result = CCEndynStringID.DAY;
                    break;
                case EndynStringID.READONLY:
                    result = CCEndynStringID.READONLY;
                    break;
                // An unlisted value becomes TO_PC.
                default:
                    result = CCEndynStringID.TO_PC;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This mapping also goes only towards the card. It maps each of the seventeen MillStringID
        /// members to the card-side member of the same name.
        /// </summary>
        internal static CCMillStringID ConvertMillStringID(MillStringID input)
        {
            CCMillStringID ccmillid;

            switch (input)
            {
                case MillStringID.GOTOPC:
                    ccmillid = CCMillStringID.GOTOPC;
                    break;
                case MillStringID.CARDERROR:
                    ccmillid = CCMillStringID.CARDERROR;
                    break;
                case MillStringID.CANCEL:
                    ccmillid = CCMillStringID.CANCEL;
                    break;
                case MillStringID.CONFIRM:
                    ccmillid = CCMillStringID.CONFIRM;
                    break;
                case MillStringID.EOD:
                    ccmillid = CCMillStringID.EOD;
                    break;
                case MillStringID.REMOVE:
                    ccmillid = CCMillStringID.REMOVE;
                    break;
                case MillStringID.EXER_HR_CONCONI:
                    ccmillid = CCMillStringID.EXER_HR_CONCONI;
                    break;
                case MillStringID.EXER_V_UKK:
                    ccmillid = CCMillStringID.EXER_V_UKK;
                    break;
                case MillStringID.UKK_RES_LEVEL:
                    ccmillid = CCMillStringID.UKK_RES_LEVEL;
                    break;
                case MillStringID.UKK_RES_ZEER_SLECHT:
                    ccmillid = CCMillStringID.UKK_RES_ZEER_SLECHT;
                    break;
                case MillStringID.UKK_RES_SLECHT:
                    ccmillid = CCMillStringID.UKK_RES_SLECHT;
                    break;
                case MillStringID.UKK_RES_GEMIDDELD:
                    ccmillid = CCMillStringID.UKK_RES_GEMIDDELD;
                    break;
                case MillStringID.UKK_RES_GOED:
                    ccmillid = CCMillStringID.UKK_RES_GOED;
                    break;
                case MillStringID.UKK_RES_ZEER_GOED:
                    ccmillid = CCMillStringID.UKK_RES_ZEER_GOED;
                    break;
                case MillStringID.HR_FLIKKER:
                    ccmillid = CCMillStringID.HR_FLIKKER;
                    break;
                case MillStringID.V_FLIKKER:
                    ccmillid = CCMillStringID.V_FLIKKER;
                    break;
                case MillStringID.V_PAUSE:
                    ccmillid = CCMillStringID.V_PAUSE;
                    break;

                // Any MillStringID without a case, including one added to the enum but not listed
                // here, is sent to the card as GOTOPC.
                default:
                    ccmillid = CCMillStringID.GOTOPC;
                    break;
            }
                return ccmillid;
        }

    }
}
