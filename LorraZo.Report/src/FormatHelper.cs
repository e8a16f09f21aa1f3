/*
 * Joins a company's street, postcode, city and country into one comma-separated line, which the
 * cover page prints under the company name.
 */
using System;

using LorraZo.Model;

namespace LorraZo.Report
{
    /// <summary>
    /// Some helper methods for formatting text/objects in the report
    /// </summary>
    public class FormatHelper
    {
        /// <summary>
        /// Format the company's address
        /// </summary>
        public static String FormatCompanyAddress(CompanyInfo companyDetails)
        {
            String retStr = String.Empty;
            // Empty parts are skipped, and only the street has no leading separator: street "S"
            // with city "C" gives "S, C", while city "C" alone gives ", C".
            if (companyDetails.CompanyStreet != String.Empty)
            {
                retStr += companyDetails.CompanyStreet;
            }
            if (companyDetails.CompanyPostcode != String.Empty)
            {
                retStr += ", " + companyDetails.CompanyPostcode;
            }
            if (companyDetails.CompanyCity != String.Empty)
            {
                retStr += ", " + companyDetails.CompanyCity;
            }
            if (companyDetails.CompanyCountry != String.Empty)
            {
                retStr += ", " + companyDetails.CompanyCountry;
            }
            return retStr;
        }
    }
}
