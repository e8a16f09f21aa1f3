/*
 * The report jobs (E6, E8): MigraDocReport makes a PDF (and an RTF) from report data built from
 * database rows, with the fonts the project's resolver finds. The PDF is opened with PDFsharp and
 * its text read back from the content streams through each font's ToUnicode map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LorraZo.Business;
using LorraZo.Business.DataPersistServices;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.Report;
using LorraZo.StringResource;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Xunit;

namespace LorraZo.Tests
{
    [Collection("Database")]
    public class ReportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lorrazo-report-" + Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            DatabaseTests.Start();
        }

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void TestResultsBecomeAPdfWithThePatientAndTheResults()
        {
            ReportTestResultsData data = Fill(new ReportTestResultsData(), out int indicationID);
            SaveStrengthTestResult(indicationID, new DateTime(2024, 3, 1), 80);
            SaveStrengthTestResult(indicationID, new DateTime(2024, 4, 1), 95);
            using (UnitOfWork uow = new UnitOfWork())
            {
                List<StrengthtestResult> rows = uow.TestResults.GetAll().Where(t => t.IndicationID == indicationID).OrderBy(t => t.DoneDate)
                                                   .SelectMany(t => t.strengthtest_results).ToList();
                data.StrengthGraphCollection = new ObservableCollection<GraphDataViewModel> {
                    Graph("Leg press", "Date", "1RM", rows.Select(r => (ISeriesPoint)new SeriesPointDate { XValue = r.test_results.DoneDate, YValue = r.OneRM })) };
            }
            data.SaveAsFilename = "test.pdf";

            MigraDocReport.CreateTestPDFDocument(data);

            string text = PdfText(Path.Combine(folder, "test.pdf"));
            Assert.Contains(Strings.Label_TestReport, text);
            Assert.Contains("Anna Report", text);
            Assert.Contains(Strings.Label_StrengthTests, text);
            Assert.Contains("Leg press", text);
            Assert.Contains(ConvertToDisplay.GetDateFormattedString(new DateTime(2024, 3, 1)) + " 80 " +
                            ConvertToDisplay.GetDateFormattedString(new DateTime(2024, 4, 1)) + " 95", text);   // the data table beside the chart
        }

        [Fact]
        public void TrainingResultsBecomeAPdf()
        {
            ReportTrainingResultsData data = Fill(new ReportTrainingResultsData(), out int indicationID);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Training training = new Training { IndicationID = indicationID, CreationDate = DateTime.Now, Name = "Report training" };
                TrainingItem item = new TrainingItem { SeqNr = 1, ExerciseID = 1, TrainingStageID = 2 };
                item.strength_serieses.Add(new StrengthSerie { SeqNr = 1, Target1 = 20, Target2 = 12, Reps = 12, Resistance = 20 });
                item.strength_serieses.Add(new StrengthSerie { SeqNr = 2, Target1 = 25, Target2 = 10, Reps = 9, Resistance = 25 });
                training.training_items.Add(item);
                uow.Trainings.Insert(training);
                uow.SaveUow(out int saved);
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                List<StrengthSerie> rows = uow.Trainings.GetAll().Where(t => t.IndicationID == indicationID)
                                              .SelectMany(t => t.training_items).SelectMany(i => i.strength_serieses).OrderBy(s => s.SeqNr).ToList();
                data.StrengthGraphCollection = new List<GraphDataViewModel> {
                    Graph("Reps done", "Series", "Reps", rows.Select(s => (ISeriesPoint)new SeriesPointInt { XValue = s.SeqNr, YValue = s.Reps })) };
            }
            data.SaveAsFilename = "training.pdf";

            MigraDocReport.CreateTrainingPDFDocument(data);

            string text = PdfText(Path.Combine(folder, "training.pdf"));
            Assert.Contains(Strings.Label_TrainingReport, text);
            Assert.Contains(Strings.Label_StrengthTraining, text);
            Assert.Contains("Reps done Series Reps 1 12 2 9", text);
        }

        [Fact]
        public void TestResultsBecomeAnRtfFileInTheWorkingFolder()
        {
            ReportTestResultsData data = Fill(new ReportTestResultsData(), out int indicationID);
            string saved = Environment.CurrentDirectory;
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            try
            {
                // The RTF is then opened with Process.Start, which finds no viewer under Mono.
                try { MigraDocReport.CreateTestRTFDocument(data); } catch (Win32Exception) { }
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
            string rtf = File.ReadAllText(Path.Combine(folder, "test.rtf"));
            Assert.StartsWith("{\\rtf1", rtf);
            Assert.Contains("Anna Report", rtf);
        }

        /// <summary>The report data as the result screens gather it: patient, indication, company, logo folder, save folder.</summary>
        private T Fill<T>(T data, out int indicationID) where T : IReportResultsData
        {
            ErrorCodeApp error;
            int patientID = DB_Patient.SaveNewPatient(new Patient { FirstName = "Anna", Surname = "Report", Gender = 0, Height = 168, Weight = 60,
                                                                    DateOfBirth = new DateTime(1975, 6, 2), CreationDate = DateTime.Now }, out error);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Indication indication = new Indication { PatientID = patientID, CreationDate = DateTime.Now };
                uow.Indications.Insert(indication);
                uow.SaveUow(out int saved);
                indicationID = indication.IndicationID;
                data.PatientData = uow.Patients.GetByPrimaryKey(patientID);
                data.IndicationData = new List<Indication> { indication };
                data.CompanyDetails = uow.UserSettings.GetCompanyInfo();
                data.LogoImageDir = uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) + "\\" +
                                    uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.COMPANY_LOGO_DIR);
            }
            data.IncludeGender = data.IncludeDOB = data.IncludeIndication = data.IncludeCompanyDetails = true;
            data.SaveAsLocation = folder;
            return data;
        }

        private static void SaveStrengthTestResult(int indicationID, DateTime date, int oneRM)
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                TestResult result = new TestResult { IndicationID = indicationID, DoneDate = date, Name = "" };
                result.strengthtest_results.Add(new StrengthtestResult { ExerciseID = 1, Reps = 8, Resistance = oneRM * 8 / 10, OneRM = oneRM });
                uow.TestResults.Insert(result);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
        }

        private static GraphDataViewModel Graph(string title, string xTitle, string yTitle, IEnumerable<ISeriesPoint> points)
        {
            return new GraphDataViewModel(1)
            {
                GraphTitle = title, XAxisTitle = xTitle, YAxisTitle = yTitle,
                SeriesDataCollection = new ObservableCollection<SeriesData> {
                    new SeriesData { SeriesTitle = yTitle, SeriesType = GraphSeriesType.LINE, SeriesPoints = new ObservableCollection<ISeriesPoint>(points) } }
            };
        }

        /// <summary>
        /// The text shown on all pages: the string operands of the text operators, each read in the
        /// encoding of the font set before it (a ToUnicode map of 2-byte codes, or single-byte
        /// WinAnsi), one space after each.
        /// </summary>
        private static string PdfText(string file)
        {
            Assert.True(File.Exists(file), file + " was not written");
            StringBuilder text = new StringBuilder();
            PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import);
            foreach (PdfPage page in pdf.Pages)
            {
                PdfDictionary fonts = page.Resources.Elements.GetDictionary("/Font");
                Dictionary<int, char> map = null;
                foreach (COperator op in Operators(ContentReader.ReadContent(page)))
                {
                    if (op.OpCode.Name == "Tf")
                        map = ToUnicode(fonts.Elements.GetDictionary(((CName)op.Operands[0]).Name));
                    foreach (CString s in op.Operands.OfType<CString>().Concat(op.Operands.OfType<CArray>().SelectMany(a => a.OfType<CString>())))
                    {
                        if (map == null)
                            text.Append(s.Value);
                        else
                            for (int i = 0; i + 1 < s.Value.Length; i += 2)
                                text.Append(map.TryGetValue((s.Value[i] << 8) | s.Value[i + 1], out char c) ? c : '?');
                        text.Append(' ');
                    }
                }
            }
            return text.ToString();
        }

        private static IEnumerable<COperator> Operators(CSequence content)
        {
            foreach (CObject item in content)
            {
                if (item is COperator) yield return (COperator)item;
                else if (item is CSequence) foreach (COperator op in Operators((CSequence)item)) yield return op;
            }
        }

        private static Dictionary<int, char> ToUnicode(PdfDictionary font)
        {
            PdfDictionary toUnicode = font.Elements.GetDictionary("/ToUnicode");
            if (toUnicode == null) return null;
            Dictionary<int, char> map = new Dictionary<int, char>();
            string cmap = Encoding.ASCII.GetString(toUnicode.Stream.UnfilteredValue);
            foreach (Match m in Regex.Matches(cmap, @"<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]+)>"))
            {
                int from = Convert.ToInt32(m.Groups[1].Value, 16), to = Convert.ToInt32(m.Groups[2].Value, 16), first = Convert.ToInt32(m.Groups[3].Value, 16);
                for (int code = from; code <= to; code++) map[code] = (char)(first + code - from);
            }
            return map;
        }
    }
}
