/*
 * Static helpers turn a trainee's age, sex, body measures and test results into treadmill test
 * settings and scores, and share no state, so calls can come in any order. Speed and heart-rate
 * limits come from fixed age bands. The walking-test formulas use integer arithmetic with
 * constants scaled by 1000. The ratings map a percentage or a distance onto a 0–4 scale and report
 * the bounds of the band that was hit.
 */
using static LorraZo.Model.Enums;

namespace LorraZo.Business
{
    public class MachineFormula
    {
        /// <summary>
        /// 用于心率检测电脑语音提示的情况：
        /// 所有使用心率检测的报心动时间的情况：多于60岁（包括60岁）：160；不足60岁：170
        /// </summary>
        /// <param name="age"></param>
        /// <returns></returns>
        public static int GetHrLimitForTest(int age)
        {
            int hrLimit = 170;
            // Age 60 and above gets the lower limit, so age 59 gives 170 and age 60 gives 160.
            if (age < 60)
                hrLimit = 170;
            else
                hrLimit = 160;
            return hrLimit;
        }
        #region 磁动力跑步机
        /// <summary>
        /// 使用电动跑步机所测试的速度参数
        /// 所有使用QualaFen测简易速度计算的标准：
        /// 女，30岁以下：First Valid Speed=650,Max Speed=1000
        /// 女，30-50岁:First Valid Speed=500,Max Speed=800
        /// 女，50岁以上：First Valid Speed=350,Max Speed=650
        /// 
        /// 男，30岁以下：First Valid Speed=750,Max Speed=1200
        /// 男，30-50岁:First Valid Speed=600,Max Speed=1000
        /// 男，50岁以上：First Valid Speed=450,Max Speed=800
        /// </summary>
        /// <param name="age"></param>
        /// <param name="sex"></param>
        /// <returns></returns>
        public static int GetQualaFenStartSpeed(int age, Gender sex)
        {
            if (sex == Gender.MALE)
            {
                // The bands split at under 30 and over 50, so ages 30 and 50 both fall in the
                // middle band; a man of 30 starts at 600.
                if (age < 30)
                    return 750;
                else if (age > 50)
                    return 450;
                else
                    return 600;
            }
            else
            {
                // Any sex value other than Man takes these lower values; a woman of 51 starts at
                // 350.
                if (age < 30)
                    return 650;
                else if (age > 50)
                    return 350;
                else
                    return 500;
            }
        }
        /// <summary>
        /// 使用电动跑步机所测试的速度参数
        /// 所有使用QualaFen测简易速度计算的标准：
        /// 女，30岁以下：First Valid Speed=650,Max Speed=1000
        /// 女，30-50岁:First Valid Speed=500,Max Speed=800
        /// 女，50岁以上：First Valid Speed=350,Max Speed=650
        /// 
        /// 男，30岁以下：First Valid Speed=750,Max Speed=1200
        /// 男，30-50岁:First Valid Speed=600,Max Speed=1000
        /// 男，50岁以上：First Valid Speed=450,Max Speed=800
        /// </summary>
        /// <param name="age"></param>
        /// <param name="sex"></param>
        /// <returns></returns>
        public static int GetQualaFenMaxSpeed(int age, Gender sex)
        {
            if (sex == Gender.MALE)
            {
                // These are the same bands as the start speed, and each maximum sits above its
                // band's start, e.g. 1200 against 750 for a man under 30.
                if (age < 30)
                    return 1200;
                else if (age > 50)
                    return 800;
                else
                    return 1000;
            }
            else
            {
                if (age < 30)
                    return 1000;
                else if (age > 50)
                    return 650;
                else
                    return 800;
            }

        }
        /// <summary>
        /// 健身指数公式:QualaFen,Serie 95:QualaFen简易速度计算版测试15分钟
        /// </summary>
        /// <param name="age"></param>
        /// <param name="gender"></param>
        /// <param name="avgHr"></param>
        /// <param name="milliBMI"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static int SerieMotion_TwoKmWalkingPercentage(int age,
            Gender gender, int avgHr, int milliBMI, int time)
        {
            // Each term is divided at a different step, so the truncation points matter: a woman
            // of 40 with time 15, avgHr 120 and milliBMI 22000 gives (320000 - (2125 + 38400 +
            // 24200)) / 1000 = 255.
            int VO2max = gender == Gender.FEMALE ? (304000 + age * 400 - (time * 14170 / 100 + avgHr * 320 + milliBMI * 11 / 10)) / 1000 : (420000 + age * 200 - (time * 19338 / 100 + avgHr * 560 + milliBMI * 26 / 10)) / 1000;
            return VO2max;
        }
        /// <summary>
        /// 千分位的BMI
        /// </summary>
        /// <param name="height"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        public static int SerieMotion_getMilliBMI(int weight, int height)
        {
            // A zero weight or height returns 0 instead of dividing by zero.
            if (weight == 0 || height == 0)
                return 0;
            // 分子/分母变大，乘以一个千分之一，但1000放到分子计算，便于防止溢出
            uint BMI = (uint)(weight * 100 * 100 * 1000) / (uint)(height * height);

            // The 100*100 factor turns a height in centimetres into metres squared, so weight 70
            // and height 175 give 700000000 / 30625 = 22857, a BMI of 22.857 in thousandths.
            return (int)BMI;
        }
        /// <summary>
        /// 估计最大摄氧量百分率（序号）
        /// QualaFen,Serie 95:QualaFen简易速度计算版
        /// </summary>
        /// <param name="normPercentage"></param>
        public static int SerieMotion_TwoKmWalkingIndex(int normPercentage, out int normMin, out int normMax)
        {
            // Percentages are rated around a median of 100, with bands 2*minus/(count-2) = 20 wide
            // between 70 and 130.
            int median = 100;
            int minus = 30;
            int count = 5;//表示5个等级 1.低下2.一般3.普通4.良好5.优秀
            // For 125 this is 1 + 55*3/60 = 1 + 2 = 3, and for 100 it is 2.
            int index = 1 + (normPercentage - median + minus) * (count - 2) / (2 * minus);
            if (index <= 0 || normPercentage < median - minus)
            {
                // Below the scale the reported range runs from 0 up to 70.
                normMin = 0;
                normMax = median - minus;
                return 0;
            }
            else if (index >= count - 1)
            {
                // A normMax of 0 marks an open top, so 130 and above returns 4 with normMin 130.
                normMin = median + minus;
                normMax = 0;
                return count - 1;
            }
            else
            {
                // The band's upper edge is 70 + index*20, so index 3 reports the range 110 to 130.
                int chazhi = median - minus + index * 2 * minus / (count - 2);
                normMax = chazhi;
                normMin = chazhi - 2 * minus / (count - 2);
                return index;
            }
        }
        /// <summary>
        /// Cooper Fitness Test Norms-Distance in 12 Minutes
        /// http://www.knowledgetrac.com/physical_development_charts/walk_cooper12.html
        /// http://www.knowledgetrac.com/physical_development_charts/walk_cooper12.html
        /// 0.Very poor
        /// 1.Poor
        /// 2.Fair
        /// 3.Good
        /// 4.Excellent
        /// </summary>
        /// <param name="age"></param>
        /// <param name="gender"></param>
        /// <param name="distance"></param>
        /// <param name="normMin"></param>
        /// <param name="normMax"></param>
        /// <returns></returns>
        public static int SerieMotion_CooperFitnessIndex(int age, Gender gender, int distance, out int normMin, out int normMax)
        {
            // Ages 13 to 18 each have their own table. Younger ages share the 12 table, adults use
            // ten-year bands up to 49, and one table covers 50 and over.
            ushort[] cooperTable;
            if (age <= 12)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman12 : TrainingTables.cooperMan12;
            else if (age == 13)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman13 : TrainingTables.cooperMan13;
            else if (age == 14)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman14 : TrainingTables.cooperMan14;
            else if (age == 15)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman15 : TrainingTables.cooperMan15;
            else if (age == 16)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman16 : TrainingTables.cooperMan16;
            else if (age == 17)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman17 : TrainingTables.cooperMan17;
            else if (age == 18)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman18 : TrainingTables.cooperMan18;
            else if (age <= 29)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman29 : TrainingTables.cooperMan29;
            else if (age <= 39)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman39 : TrainingTables.cooperMan39;
            else if (age <= 49)
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWoman49 : TrainingTables.cooperMan49;
            else
                cooperTable = gender == Gender.FEMALE ? TrainingTables.cooperWomanOld : TrainingTables.cooperManOld;
            // Only the first four entries are read, as rising thresholds; normMin trails one
            // threshold behind normMax and starts from 0.
            normMax = 0;
            for (int i = 0; i < 4; i++)
            {
                ushort tableValue = cooperTable[i];
                normMin = normMax;
                normMax = tableValue;
                // The first threshold the distance falls short of sets the rating, so a distance
                // equal to a threshold moves up to the next rating.
                if (distance < tableValue)
                {
                    return i;
                }
            }
            // Past all four thresholds the rating is 4, normMin is the last threshold, and normMax
            // 0 marks no upper bound.
            normMin = normMax;
            normMax = 0;
            return 4;
        }
        /// <summary>
        /// Non-Weightbearing Six-Minute Walk Test Parameters
        /// </summary>
        /// http://www.bethesdaexerciselab.com/calcs/caliper.html#sixminute
        /// <param name="height"></param>
        /// <param name="age"></param>
        /// <param name="weight"></param>
        /// <param name="gender"></param>
        /// <returns></returns>
        public static int SerieMotion_Metric_SixMWTNormMilli(int height, int age, int weight, Gender gender)
        {
            // The coefficients are scaled by 1000 and only men add 51310; height 170, age 40 and
            // weight 70 for a man give 804310.
            return 218000 + 5140 * height - 5320 * age - 1800 * weight + 51310 * (gender == Gender.FEMALE ? 0 : 1);
        }
        public static int SerieMotion_SixMWTNormPercentage(int distance, int milliNorm)
        {
            // The thousandths are dropped before dividing, so a distance of 600 against 804310
            // gives 60000 / 804 = 74.
            return distance * 100 / (milliNorm / 1000);
        }
        public static int SerieMotion_SixMinutesWalkingFitnessIndex(int percentage)
        {

            // This uses the same banding as the two-kilometre index, but centred on 60 with no
            // norm bounds reported.
            int median = 60;
            int minus = 10;
            int count = 5;//表示5个等级 1.低下2.一般3.普通4.良好5.优秀
            // The index is 1 + (percentage - 50)*3/20, so 74 gives 1 + 72/20 = 4 and 60 gives 2.
            int index = 1 + (percentage - median + minus) * (count - 2) / (2 * minus);
            // Anything from 70 up reaches the top index and is clamped to 4.
            if (index <= 0 || percentage < median - minus)
                return 0;
            else if (index >= count - 1)
                return count - 1;
            else
                return index;

        }
        #endregion

        /// <summary>
        /// ENMill所测试的起始速度参数
        /// </summary>
        /// <param name="age"></param>
        /// <param name="sex"></param>
        /// <returns></returns>
        public static int GetENMillStartSpeed(int age, Gender sex)
        {
            if (sex == Gender.MALE)
            {
                // The age bands match GetQualaFenStartSpeed, and each value is one tenth of its
                // counterpart there.
                if (age < 30)
                    return 75;
                else if (age > 50)
                    return 45;
                else
                    return 60;
            }
            else
            {
                if (age < 30)
                    return 65;
                else if (age > 50)
                    return 35;
                else
                    return 50;
            }
        }

        /// <summary>
        /// Cooper跑测试的目标心率为220-年龄，参考自William Breen Edition的一本资料 
        /// </summary>
        /// <param name="age"></param>
        /// <param name="sex"></param>
        /// <returns></returns>
        public static int GetCB12Hr(int age, Gender sex)
        {
            double targetHR;
            // Both branches take 80 percent of an estimated maximum heart rate; a man of 40 gets
            // 180*0.8 = 144.
            if (sex == Gender.MALE)
            {
                //男性最大心率=220-年龄
                targetHR = (220.0 - age) * 0.8;
            }
            else
            {
                //女性最大心率=205-年龄/2
                targetHR = (205.0 - age / 2.0) * 0.8;
            }
            // Adding 0.5 before the cast rounds to the nearest whole number, so a woman of 41 gets
            // 184.5*0.8 = 147.6, returned as 148.
            return (int)(targetHR + 0.5);
        }
    }
}
