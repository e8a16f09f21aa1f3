/*
 * Translates quantity codes between their string form and the QuantityID enum, in both directions.
 * The two Convert overloads list the same codes in the same order, and each string equals the enum
 * member name, so for every listed code a round trip returns the input. Anything unlisted
 * collapses to NONE or to the text NONE. A new enum member therefore needs a case in both
 * switches, or it will be stored and read back as NONE.
 */
using System;
using System.CodeDom.Compiler;

namespace LorraZo.Model
{
    /// <summary>
    /// Has only static members; nothing is kept between calls.
    /// </summary>
    public class QuantityIDConversion
    {

        /// <summary>
        /// Matches the exact, case-sensitive text: leading or trailing spaces, or lowercase such as
        /// "v_kmh", fall to the default and give NONE. A null input also reaches the default.
        /// </summary>
        public static LorraZo.Model.Enums.QuantityID Convert(string input)
        {
            // A C# string switch compares ordinally, so only codes equal character for character
            // select a case.
            switch (input)
            {
                // Example: "F_KG" returns QuantityID.F_KG, and converting that value back returns
                // "F_KG" again.
                case "F_KG":
                    return LorraZo.Model.Enums.QuantityID.F_KG;
                case "HR_BPM":
                    return LorraZo.Model.Enums.QuantityID.HR_BPM;
                case "V_KMH":
                    return LorraZo.Model.Enums.QuantityID.V_KMH;
                case "V_RPM":
                    return LorraZo.Model.Enums.QuantityID.V_RPM;
                case "V_MPM":
                    return LorraZo.Model.Enums.QuantityID.V_MPM;
                case "V_STEPPM":
                    return LorraZo.Model.Enums.QuantityID.V_STEPPM;
                case "POWER_W":
                    return LorraZo.Model.Enums.QuantityID.POWER_W;
                case "POWER_MAX_W":
                    return LorraZo.Model.Enums.QuantityID.POWER_MAX_W;
                case "TORQUE_NM":
                    return LorraZo.Model.Enums.QuantityID.TORQUE_NM;
                case "LEVEL":
                    return LorraZo.Model.Enums.QuantityID.LEVEL;
                case "DIST_KM":
                    return LorraZo.Model.Enums.QuantityID.DIST_KM;
                case "ENERGY_KCAL":
                    return LorraZo.Model.Enums.QuantityID.ENERGY_KCAL;
                case "ENERGY_KJ":
                    return LorraZo.Model.Enums.QuantityID.ENERGY_KJ;
                case "TIME_S":
                    return LorraZo.Model.Enums.QuantityID.TIME_S;
                // The cases are kept in the same order as in the reverse method below, which makes
                // it easy to check that both lists hold the same codes.
                case "REPS":
                    return LorraZo.Model.Enums.QuantityID.REPS;
                case "DIST_M":
                    return LorraZo.Model.Enums.QuantityID.DIST_M;
                case "VO2_KG":
                    return LorraZo.Model.Enums.QuantityID.VO2_KG;
                case "VO2_LMIN":
                    return LorraZo.Model.Enums.QuantityID.VO2_LMIN;
                // WORK_KCAL and WORK_KJ are distinct from ENERGY_KCAL and ENERGY_KJ; each text
                // maps only to its own member.
                case "WORK_KCAL":
                    return LorraZo.Model.Enums.QuantityID.WORK_KCAL;
                case "WORK_KJ":
                    return LorraZo.Model.Enums.QuantityID.WORK_KJ;
                case "PACE_MIN_KM":
                    return LorraZo.Model.Enums.QuantityID.PACE_MIN_KM;
                case "GAIT_M_S":
                    return LorraZo.Model.Enums.QuantityID.GAIT_M_S;
                case "ONE_MIN_AVG":
                    return LorraZo.Model.Enums.QuantityID.ONE_MIN_AVG;
                case "MET":
                    return LorraZo.Model.Enums.QuantityID.MET;
                case "FIT_INDEX":
                    return LorraZo.Model.Enums.QuantityID.FIT_INDEX;
                case "HR_MIN":
                    return LorraZo.Model.Enums.QuantityID.HR_MIN;
                case "HR_MAX":
                    return LorraZo.Model.Enums.QuantityID.HR_MAX;
                case "HR_AVG":
                    return LorraZo.Model.Enums.QuantityID.HR_AVG;
                case "V_AVG_KMH":
                    return LorraZo.Model.Enums.QuantityID.V_AVG_KMH;
                case "HR_VO2":
                    return LorraZo.Model.Enums.QuantityID.HR_VO2;
                // Codes ending in _PERC, such as HR_MAX_PERC, are matched as whole strings, not
                // split into a base code and a suffix.
                case "HR_MAX_PERC":
                    return LorraZo.Model.Enums.QuantityID.HR_MAX_PERC;
                case "NORM_PERC":
                    return LorraZo.Model.Enums.QuantityID.NORM_PERC;
                case "ANGLE_PERC":
                    return LorraZo.Model.Enums.QuantityID.ANGLE_PERC;
                // ONE_RM and ONE_RM_PERC are separate entries; a code that only starts with
                // ONE_RM, such as ONE_RM_X, still gives NONE.
                case "ONE_RM":
                    return LorraZo.Model.Enums.QuantityID.ONE_RM;
                case "CON_HR_BPM":
                    return LorraZo.Model.Enums.QuantityID.CON_HR_BPM;
                case "CON_V_KMH":
                    return LorraZo.Model.Enums.QuantityID.CON_V_KMH;
                case "PF_DIST_M":
                    return LorraZo.Model.Enums.QuantityID.PF_DIST_M;
                case "PF_TIME_S":
                    return LorraZo.Model.Enums.QuantityID.PF_TIME_S;
                case "BASIC_FIT_PERC":
                    return LorraZo.Model.Enums.QuantityID.BASIC_FIT_PERC;
                case "ONE_RM_PERC":
                    return LorraZo.Model.Enums.QuantityID.ONE_RM_PERC;
                case "EFFICIENCY":
                    return LorraZo.Model.Enums.QuantityID.EFFICIENCY;
                case "CROSSTRAINER_LEVEL":
                    return LorraZo.Model.Enums.QuantityID.CROSSTRAINER_LEVEL;
                case "ROWING_LEVEL":
                    return LorraZo.Model.Enums.QuantityID.ROWING_LEVEL;
                case "GRIP_ID":
                    return LorraZo.Model.Enums.QuantityID.GRIP_ID;
                case "TRAINING_LOAD":
                    return LorraZo.Model.Enums.QuantityID.TRAINING_LOAD;
                case "SAO2":
                    return LorraZo.Model.Enums.QuantityID.SAO2;
                case "SAO2_DROP":
                    return LorraZo.Model.Enums.QuantityID.SAO2_DROP;
                case "VE":
                    return LorraZo.Model.Enums.QuantityID.VE;
                case "FEV1_BTPS":
                    return LorraZo.Model.Enums.QuantityID.FEV1_BTPS;
                case "FVC_BTPS":
                    return LorraZo.Model.Enums.QuantityID.FVC_BTPS;
                case "FEV1_FVC":
                    return LorraZo.Model.Enums.QuantityID.FEV1_FVC;
                case "PEF":
                    return LorraZo.Model.Enums.QuantityID.PEF;
                case "PEF_PREDICTED":
                    return LorraZo.Model.Enums.QuantityID.PEF_PREDICTED;
                case "BMI":
                    return LorraZo.Model.Enums.QuantityID.BMI;
                case "BODY_HEIGHT":
                    return LorraZo.Model.Enums.QuantityID.BODY_HEIGHT;
                case "BODY_WEIGHT":
                    return LorraZo.Model.Enums.QuantityID.BODY_WEIGHT;
                case "HEIGHT":
                    return LorraZo.Model.Enums.QuantityID.HEIGHT;
                case "TEMPERATURE":
                    return LorraZo.Model.Enums.QuantityID.TEMPERATURE;
                case "ISWT_INCREMENTING":
                    return LorraZo.Model.Enums.QuantityID.ISWT_INCREMENTING;
                case "STEP_COUNT":
                    return LorraZo.Model.Enums.QuantityID.STEP_COUNT;
                // Both unknown text and the literal text "NONE" end here, so NONE is also what an
                // empty or misspelled code becomes.
                default:
                    return LorraZo.Model.Enums.QuantityID.NONE;
            }
        }
        /// <summary>
        /// Reverse of the method above: each listed member gives its own name as text.
        /// </summary>
        public static string Convert(LorraZo.Model.Enums.QuantityID input)
        {
            // Members without a case, including NONE itself, take the default branch.
            switch (input)
            {
                // Example: QuantityID.HR_BPM gives "HR_BPM", which the string overload maps back
                // to HR_BPM.
                case LorraZo.Model.Enums.QuantityID.F_KG:
                    return "F_KG";
                case LorraZo.Model.Enums.QuantityID.HR_BPM:
                    return "HR_BPM";
                case LorraZo.Model.Enums.QuantityID.V_KMH:
                    return "V_KMH";
                case LorraZo.Model.Enums.QuantityID.V_RPM:
                    return "V_RPM";
                case LorraZo.Model.Enums.QuantityID.V_MPM:
                    return "V_MPM";
                case LorraZo.Model.Enums.QuantityID.V_STEPPM:
                    return "V_STEPPM";
                case LorraZo.Model.Enums.QuantityID.POWER_W:
                    return "POWER_W";
                case LorraZo.Model.Enums.QuantityID.POWER_MAX_W:
                    return "POWER_MAX_W";
                case LorraZo.Model.Enums.QuantityID.TORQUE_NM:
                    return "TORQUE_NM";
                case LorraZo.Model.Enums.QuantityID.LEVEL:
                    return "LEVEL";
                // DIST_KM and DIST_M are separate codes; the text is never scaled or rewritten
                // between units.
                case LorraZo.Model.Enums.QuantityID.DIST_KM:
                    return "DIST_KM";
                case LorraZo.Model.Enums.QuantityID.ENERGY_KCAL:
                    return "ENERGY_KCAL";
                case LorraZo.Model.Enums.QuantityID.ENERGY_KJ:
                    return "ENERGY_KJ";
                case LorraZo.Model.Enums.QuantityID.TIME_S:
                    return "TIME_S";
                case LorraZo.Model.Enums.QuantityID.REPS:
                    return "REPS";
                case LorraZo.Model.Enums.QuantityID.DIST_M:
                    return "DIST_M";
                case LorraZo.Model.Enums.QuantityID.VO2_KG:
                    return "VO2_KG";
                case LorraZo.Model.Enums.QuantityID.VO2_LMIN:
                    return "VO2_LMIN";
                case LorraZo.Model.Enums.QuantityID.WORK_KCAL:
                    return "WORK_KCAL";
                // No two members share a string, so the mapping is one to one for the listed
                // codes.
                case LorraZo.Model.Enums.QuantityID.WORK_KJ:
                    return "WORK_KJ";
                case LorraZo.Model.Enums.QuantityID.PACE_MIN_KM:
                    return "PACE_MIN_KM";
                case LorraZo.Model.Enums.QuantityID.GAIT_M_S:
                    return "GAIT_M_S";
                case LorraZo.Model.Enums.QuantityID.ONE_MIN_AVG:
                    return "ONE_MIN_AVG";
                case LorraZo.Model.Enums.QuantityID.MET:
                    return "MET";
                case LorraZo.Model.Enums.QuantityID.FIT_INDEX:
                    return "FIT_INDEX";
                case LorraZo.Model.Enums.QuantityID.HR_MIN:
                    return "HR_MIN";
                case LorraZo.Model.Enums.QuantityID.HR_MAX:
                    return "HR_MAX";
                case LorraZo.Model.Enums.QuantityID.HR_AVG:
                    return "HR_AVG";
                case LorraZo.Model.Enums.QuantityID.V_AVG_KMH:
                    return "V_AVG_KMH";
                case LorraZo.Model.Enums.QuantityID.HR_VO2:
                    return "HR_VO2";
                case LorraZo.Model.Enums.QuantityID.HR_MAX_PERC:
                    return "HR_MAX_PERC";
                case LorraZo.Model.Enums.QuantityID.NORM_PERC:
                    return "NORM_PERC";
                case LorraZo.Model.Enums.QuantityID.ANGLE_PERC:
                    return "ANGLE_PERC";
                case LorraZo.Model.Enums.QuantityID.ONE_RM:
                    return "ONE_RM";
                // CON_HR_BPM and CON_V_KMH are separate codes from HR_BPM and V_KMH, each with its
                // own case in both directions.
                case LorraZo.Model.Enums.QuantityID.CON_HR_BPM:
                    return "CON_HR_BPM";
                case LorraZo.Model.Enums.QuantityID.CON_V_KMH:
                    return "CON_V_KMH";
                case LorraZo.Model.Enums.QuantityID.PF_DIST_M:
                    return "PF_DIST_M";
                case LorraZo.Model.Enums.QuantityID.PF_TIME_S:
                    return "PF_TIME_S";
                case LorraZo.Model.Enums.QuantityID.BASIC_FIT_PERC:
                    return "BASIC_FIT_PERC";
                case LorraZo.Model.Enums.QuantityID.ONE_RM_PERC:
                    return "ONE_RM_PERC";
                case LorraZo.Model.Enums.QuantityID.EFFICIENCY:
                    return "EFFICIENCY";
                case LorraZo.Model.Enums.QuantityID.CROSSTRAINER_LEVEL:
                    return "CROSSTRAINER_LEVEL";
                case LorraZo.Model.Enums.QuantityID.ROWING_LEVEL:
                    return "ROWING_LEVEL";
                case LorraZo.Model.Enums.QuantityID.GRIP_ID:
                    return "GRIP_ID";
                case LorraZo.Model.Enums.QuantityID.TRAINING_LOAD:
                    return "TRAINING_LOAD";
                case LorraZo.Model.Enums.QuantityID.SAO2:
                    return "SAO2";
                case LorraZo.Model.Enums.QuantityID.SAO2_DROP:
                    return "SAO2_DROP";
                case LorraZo.Model.Enums.QuantityID.VE:
                    return "VE";
                case LorraZo.Model.Enums.QuantityID.FEV1_BTPS:
                    return "FEV1_BTPS";
                case LorraZo.Model.Enums.QuantityID.FVC_BTPS:
                    return "FVC_BTPS";
                case LorraZo.Model.Enums.QuantityID.FEV1_FVC:
                    return "FEV1_FVC";
                case LorraZo.Model.Enums.QuantityID.PEF:
                    return "PEF";
                case LorraZo.Model.Enums.QuantityID.PEF_PREDICTED:
                    return "PEF_PREDICTED";
                case LorraZo.Model.Enums.QuantityID.BMI:
                    return "BMI";
                case LorraZo.Model.Enums.QuantityID.BODY_HEIGHT:
                    return "BODY_HEIGHT";
                case LorraZo.Model.Enums.QuantityID.BODY_WEIGHT:
                    return "BODY_WEIGHT";
                case LorraZo.Model.Enums.QuantityID.HEIGHT:
                    return "HEIGHT";
                case LorraZo.Model.Enums.QuantityID.TEMPERATURE:
                    return "TEMPERATURE";
                case LorraZo.Model.Enums.QuantityID.ISWT_INCREMENTING:
                    return "ISWT_INCREMENTING";
                case LorraZo.Model.Enums.QuantityID.STEP_COUNT:
                    return "STEP_COUNT";
                // Returns the literal "NONE", which the string overload maps back to NONE through
                // its default, so NONE also round-trips.
                default:
                    return "NONE";
            }
        }
    }
}
