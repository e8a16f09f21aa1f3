/*
 * Mill, bike and motion test ids that ExportDataGatherer treats specially, as the cardiotests rows
 * and CardioTestID number them. On training cards the mill ids 70 and 71 are the mill heart rate
 * and speed exercises (CardioExerID MILL_HR, MILL_V).
 */
using LorraZo.Model;

namespace LorraZo.Business
{
    public enum MillMotionID
    {
        ConconiMill12h = (int)CardioTestID.MILL_CONCONI,
        UKKFitnessTest = (int)CardioTestID.MILL_UKK,
        Rockpot3 = (int)CardioTestID.CARDIO_BIKE_CP3,         // 3 minutes at the client's weight
        Step6in13 = (int)CardioTestID.CARDIO_BIKE_CB12,       // 12 minutes at the CB12 heart rate
        KneePress = (int)CardioTestID.CARDIO_BIKE_VO2,        // 170 - age with a heart rate limit
        BubaBike = (int)CardioTestID.CARDIO_BIKE_STEEPRAMP,   // no targets
        OshawaFitnessTest1 = (int)CardioTestID.MOTION_UKK,    // the three walking tests scored by a fitness index
        OshawaFitnessTest2 = (int)CardioTestID.MOTION_COOPER,
        OshawaFitnessTest3 = (int)CardioTestID.MOTION_6MWT,
        StepTest = (int)CardioTestID.MOTION_CONCONI,          // speed raised step by step from a start speed
        AirBikeAnaTest = (int)CardioTestID.MOTION_CLAUDICATIO, // fixed 3.20 km/h
    }
}
