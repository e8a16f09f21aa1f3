/*
 * Links a patient to a new data record through its ID and CCDataType.
 */
namespace LorraZo.Model
{
    public class CCDataInfo
    {
        public int PatientID { get; set; }
        public int NewDataID { get; set; }
        public CCDataType TypeOfData { get; set; }
    }
}
