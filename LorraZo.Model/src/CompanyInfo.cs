/*
 * Company name, address, contact details and logo, all held as plain strings.
 */
namespace LorraZo.Model
{
    public class CompanyInfo
    {
        public string CompanyName { get; set; }
        public string CompanyStreet { get; set; }
        public string CompanyPostcode { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyCountry { get; set; }
        public string CompanyEmail { get; set; }
        public string CompanyTelNo { get; set; }
        public string CompanyLogo { get; set; }

        /// <summary>
        /// Every property starts as an empty string, so a fresh instance never hands out null
        /// before any detail is filled in.
        /// </summary>
        public CompanyInfo()
        {
            this.CompanyName = "";
            this.CompanyStreet = "";
            this.CompanyPostcode = "";
            this.CompanyCity = "";
            this.CompanyCountry = "";
            this.CompanyEmail = "";
            this.CompanyTelNo = "";
            this.CompanyLogo = "";
        }
    }
}
