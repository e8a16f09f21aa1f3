/*
 * Holds a referring clinic, with its physician's name and phone number as text.
 */
namespace LorraZo.Model
{
   public class ReferClinic
    {
        public int ReferClinicID { get; set; }
        public string Clinic { get; set; }
        public string Physician { get; set; }
        public string PhoneNo { get; set; }
    }
}
