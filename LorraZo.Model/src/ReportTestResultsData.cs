/*
 * Gathers everything a test results report needs: the strength, cardio, mill, motion and manual
 * graphs, the patient, indication and company data, the output location, and one flag for each
 * detail to print. The two static helpers let report code decide whether a collection of graphs,
 * or a single graph, has anything worth drawing, using GraphDataViewModel.IsGraphValid.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorraZo.Model
{
    public class ReportTestResultsData : IReportResultsData
    {
        public GraphDataViewModel StrengthOverviewGraph { get; set; }
        public ObservableCollection<GraphDataViewModel> StrengthGraphCollection { get; set; }
       
        public ObservableCollection<GraphDataViewModel> CardioGraphCollection { get; set; }
        public ObservableCollection<GraphDataViewModel> MillGraphCollection { get; set; }
        public ObservableCollection<GraphDataViewModel> MotionGraphCollection { get; set; }
        public ObservableCollection<GraphDataViewModel> ManualGraphCollection { get; set; }
        public bool IncludeStrengthOverview { get; set; }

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
        /// Returns true at the first non-null graph that passes IsGraphValid, and skips null
        /// entries along the way. A null or empty collection gives false.
        /// </summary>
        public static bool DoesCollectionContainValidGraph(ObservableCollection<GraphDataViewModel> graphCollection)
        {
            if (graphCollection == null || graphCollection.Count == 0)
            {
                return false;
            }
            foreach (var graphData in graphCollection)
            {
                if (graphData != null && graphData.IsGraphValid())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same test to one graph, so a null graph counts as invalid instead of
        /// throwing.
        /// </summary>
        public static bool IsSingleGraphValid(GraphDataViewModel graph)
        {
            if (graph != null && graph.IsGraphValid())
            {
                return true;
            }
            return false;
        }
    }
}
