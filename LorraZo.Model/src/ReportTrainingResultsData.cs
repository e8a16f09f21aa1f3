/*
 * Bundles everything a training-results report needs: strength and cardio graph lists, patient,
 * indication and company data, the output location and file name, and one flag per optional report
 * field. The two static helpers decide whether graphs are worth rendering by calling IsGraphValid
 * on each graph.
 */
using System.Collections.Generic;

namespace LorraZo.Model
{
  public class ReportTrainingResultsData : IReportResultsData
  {
    public List<GraphDataViewModel> StrengthGraphCollection { get; set; }
    public List<GraphDataViewModel> CardioGraphCollection { get; set; }
    public Patient PatientData { get; set; }
    public List<Indication> IndicationData { get; set; }
    public CompanyInfo CompanyDetails { get; set; }

    public string LogoImageDir { get; set; }
    public string SaveAsLocation { get; set; }
    public string SaveAsFilename { get; set; }

    public bool IncludeCustomID { get; set; }
    public bool IncludeAddress { get; set; }
    public bool IncludeEmail { get; set; }
    public bool IncludePhoneNo { get; set; }
    public bool IncludeGender { get; set; }
    public bool IncludeDOB { get; set; }
    public bool IncludeHeight { get; set; }
    public bool IncludeWeight { get; set; }
    public bool IncludeMaxHr { get; set; }
    public bool IncludeIndication { get; set; }
    public bool IncludeIndicationDetails { get; set; }
    public bool IncludePhysiotherapist { get; set; }
    public bool IncludeReferClinic { get; set; }
    public bool IncludeCompanyDetails { get; set; }

    /// <summary>
    /// Returns false for a null or empty list and true as soon as one graph is valid; for example,
    /// the list [null, invalid, valid] returns true at the third entry.
    /// </summary>
    public static bool DoesCollectionContainValidGraph(List<GraphDataViewModel> graphCollection)
    {
      if (graphCollection == null || graphCollection.Count == 0)
      {
        // collection is invalid
        return false;
      }

      foreach (var graph in graphCollection)
      {
        // Null entries are skipped rather than dereferenced, so a list holding only nulls returns
        // false.
        if (graph != null && graph.IsGraphValid())
          return true;
      }

      // no there's no valid graph
      return false;
    }

    /// <summary>
    /// Applies the same null-then-IsGraphValid check to a single graph.
    /// </summary>
    public static bool IsSingleGraphValid(GraphDataViewModel graph)
    {
      if (graph != null && graph.IsGraphValid())
        return true;

      return false;
    }
  }
}
