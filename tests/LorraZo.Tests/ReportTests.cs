/*
 * The report jobs: the PDF options dialog that the test graphs screen and the training
 * summary open, answered as the user would (folder, file name, Generate), makes MigraDocReport
 * write the PDF with the fonts the project's resolver finds. The PDF is opened with PDFsharp and
 * its text read back from the content streams through each font's ToUnicode map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LorraZo.Business;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using LorraZo.StringResource;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Xunit;
using ActivityState = LorraZo.Model.Enums.ActivityState;

namespace LorraZo.Tests
{
    /// <summary>
    /// The Database collection keeps this class from running in parallel with the other tests that
    /// use the test database; Dispose removes the report folder after each test.
    /// </summary>
    [Collection("Database")]
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance; the options dialog is told to write into it, and
        /// Dispose deletes it with its contents only if it exists.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lorrazo-report-" + Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            WpfStandIn.Install();
            DatabaseTests.Start();
        }

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void GraphedTestResultsBecomeAPdfWithThePatientAndTheGraphs()
        {
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1975, 6, 2), out int indicationID);
            ResultsClientModeJobsTests.SaveTestResult(indicationID, new DateTime(2024, 3, 1), 80);    // load 60: 75 % of the 1RM
            ResultsClientModeJobsTests.SaveTestResult(indicationID, new DateTime(2024, 4, 1), 100);   // 60 %

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TestResult, patientID))
            {
                ResultTestsViewModel results = ResultsClientModeJobsTests.Sheet<ResultTestsViewModel>(details);
                results.TestDetail.ShowFilterCommand.Execute(null);
                ResultTestFilterViewModel filter = results.TestGraphs;
                // Every session and the leg press item are selected, so the graphs and the data
                // table beside them cover both results.
                foreach (FilterTestResultViewModel session in filter.TestResults) session.IsSelected = true;
                filter.DisplayTestItems.Single(i => i.Name == "LP Leg Press").IsSelected = true;
                // The handler answers the PDF options dialog while the command runs, and the file
                // is read as soon as the command returns.
                ResultsClientModeJobsTests.Answering<TestPDFOptionsViewModel>("SHOW_DIALOG_TEST_PDF_OPTIONS", options =>
                    {
                        options.SelectedSaveAsLocation = folder;
                        options.FileName = "test.pdf";
                        options.GeneratePdfCommand.Execute(null);
                    }, () => filter.GenerateTestPdfCommand.Execute(null));
            }

            string text = PdfText(Path.Combine(folder, "test.pdf"));
            Assert.Contains(Strings.Label_TestReport, text);
            Assert.Contains("Anna Smit", text);
            Assert.Contains(Strings.Label_StrengthTests, text);
            Assert.Contains("LP Leg Press", text);
            // Load 60 is 75 % of 80 and 60 % of 100; the table lists each value after the
            // formatted date of its session, with one space between strings.
            Assert.Contains(ConvertToDisplay.GetDateFormattedString(new DateTime(2024, 3, 1)) + " 75 " +
                            ConvertToDisplay.GetDateFormattedString(new DateTime(2024, 4, 1)) + " 60", text);   // the data table beside the chart
        }

        [Fact]
        public void TrainingSummaryGraphsBecomeAPdf()
        {
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1975, 6, 3), out int indicationID);
            // Two done sessions a week apart, one with load 50 and 10 reps, the other with load 60
            // and 12 reps.
            ResultsClientModeJobsTests.SaveTraining(indicationID, 1, new DateTime(2024, 3, 1), ActivityState.Done, 50, 10);
            ResultsClientModeJobsTests.SaveTraining(indicationID, 2, new DateTime(2024, 3, 8), ActivityState.Done, 60, 12);

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TrainingResult, patientID))
            {
                SummaryTrainingsVM summary = ResultsClientModeJobsTests.Sheet<ResultTrainingsViewModel>(details).SummaryTrainings;
                summary.GenGraphsCommand.Execute(null);
                ResultsClientModeJobsTests.Answering<TrainingPDFOptionsViewModel>("SHOW_DIALOG_TRAINING_PDF_OPTIONS", options =>
                    {
                        options.SelectedSaveAsLocation = folder;
                        options.FileName = "training.pdf";
                        options.GeneratePdfCommand.Execute(null);
                    }, () => summary.GenerateTrainingPdfCommand.Execute(null));
            }

            string text = PdfText(Path.Combine(folder, "training.pdf"));
            Assert.Contains(Strings.Label_TrainingReport, text);
            Assert.Contains("Anna Smit", text);
            Assert.Contains(Strings.Label_StrengthTraining, text);
            Assert.Contains("Leg Press", text);
            // Each leg press session has two series with the same load and reps: session 1 gives 2
            // × 10 = 20 reps and a volume of 50 × 20 = 1000, and session 2 gives 2 × 12 = 24 reps
            // and 60 × 24 = 1440.
            Assert.Contains(" 1 50 20 50 1000 2 60 24 60 1440 ", text);   // per session: average load, total reps, % 1RM, volume
        }

        /// <summary>
        /// The text shown on all pages: the string operands of the text operators, each read in the
        /// encoding of the font set before it (a ToUnicode map of 2-byte codes, or single-byte
        /// WinAnsi), one space after each.
        /// </summary>
        private static string PdfText(string file)
        {
            // The message names the file if the report was not written.
            Assert.True(File.Exists(file), file + " was not written");
            StringBuilder text = new StringBuilder();
            // Import mode is enough to read the pages and their content streams.
            PdfDocument pdf = PdfReader.Open(file, PdfDocumentOpenMode.Import);
            foreach (PdfPage page in pdf.Pages)
            {
                // The page's font resources, looked up by the names that Tf operators give.
                PdfDictionary fonts = page.Resources.Elements.GetDictionary("/Font");
                // Null until a font with a ToUnicode map is set; until then each string is
                // appended as it stands, one character per byte.
                Dictionary<int, char> map = null;
                foreach (COperator op in Operators(ContentReader.ReadContent(page)))
                {
                    // The first operand of Tf is the font's resource name; its ToUnicode map, or
                    // null, decodes every string until the next Tf.
                    if (op.OpCode.Name == "Tf")
                        map = ToUnicode(fonts.Elements.GetDictionary(((CName)op.Operands[0]).Name));
                    // Collects single string operands and the strings inside arrays such as the
                    // one TJ takes; the numbers in those arrays are kerning adjustments and are
                    // skipped.
                    foreach (CString s in op.Operands.OfType<CString>().Concat(op.Operands.OfType<CArray>().SelectMany(a => a.OfType<CString>())))
                    {
                        if (map == null)
                            text.Append(s.Value);
                        else
                            for (int i = 0; i + 1 < s.Value.Length; i += 2)
                                text.Append(map.TryGetValue((s.Value[i] << 8) | s.Value[i + 1], out char c) ? c : '?');
                        // This space after every string is why the asserted texts have exactly one
                        // space between values.
                        text.Append(' ');
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Walks nested sequences recursively, so the operators inside them are yielded in content
        /// order.
        /// </summary>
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
            // A font without a ToUnicode map is read as single-byte text.
            if (toUnicode == null) return null;
            Dictionary<int, char> map = new Dictionary<int, char>();
            // The stream's decoded bytes, read as ASCII because the CMap is text.
            string cmap = Encoding.ASCII.GetString(toUnicode.Stream.UnfilteredValue);
            // Reads the ranges written as <from> <to> <first>: each code from from to to maps to
            // first plus its offset, so <0003> <0005> <0041> gives 3 → 'A', 4 → 'B' and 5 → 'C'.
            foreach (Match m in Regex.Matches(cmap, @"<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]+)>\s*<([0-9A-Fa-f]+)>"))
            {
                int from = Convert.ToInt32(m.Groups[1].Value, 16), to = Convert.ToInt32(m.Groups[2].Value, 16), first = Convert.ToInt32(m.Groups[3].Value, 16);
                for (int code = from; code <= to; code++) map[code] = (char)(first + code - from);
            }
            return map;
        }
    }
}
