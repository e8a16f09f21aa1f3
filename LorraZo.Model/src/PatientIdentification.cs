/*
 * Who a card's data belongs to, as written on the card: the patient's custom ID (PID) and names.
 */
namespace LorraZo.Model
{
    public class PatientIdentification
    {
        /// <summary>
        /// The patient's custom ID (Patient.CustomID); empty when the card names no patient.
        /// </summary>
        public string PID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
