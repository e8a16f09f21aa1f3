/*
 * Report content shared by result reports: the patient, indications and company info, where and
 * under which name to save, and a flag for each optional field. ReportTrainingResultsData
 * implements this contract and adds the strength and cardio graph lists.
 */
using System.Collections.Generic;

namespace LorraZo.Model
{
  public interface IReportResultsData
  {
    Patient PatientData { get; set; }
    List<Indication> IndicationData { get; set; }
    CompanyInfo CompanyDetails { get; set; }

    string LogoImageDir { get; set; }
    string SaveAsLocation { get; set; }
    string SaveAsFilename { get; set; }

    bool IncludeCustomID { get; set; }
    bool IncludeAddress { get; set; }
    bool IncludeEmail { get; set; }
    bool IncludePhoneNo { get; set; }
    bool IncludeGender { get; set; }
    bool IncludeDOB { get; set; }
    bool IncludeHeight { get; set; }
    bool IncludeWeight { get; set; }
    bool IncludeMaxHr { get; set; }
    bool IncludeIndication { get; set; }
    bool IncludeIndicationDetails { get; set; }
    bool IncludePhysiotherapist { get; set; }
    bool IncludeReferClinic { get; set; }
    bool IncludeCompanyDetails { get; set; }
  }
}
