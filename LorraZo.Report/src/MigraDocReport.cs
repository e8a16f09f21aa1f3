/*
 * Turns test or training result data into a MigraDoc document and writes it out. The PDF methods
 * create the output folder, save a DDL copy of the document next to the PDF, then render, save and
 * open the PDF with the system's default handler. Any exception in those steps is logged through
 * ErrorLogFile and swallowed, so callers never see a failure. The RTF method renders the same test
 * document to a fixed file name in the current working directory.
 */
using System;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.DocumentObjectModel.Fields;
using MigraDoc.DocumentObjectModel.IO;
using MigraDoc.Rendering;
using MigraDoc.RtfRendering;

using PdfSharp.Pdf;
using PdfSharp.Fonts;

using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.Business;
using System.IO;

namespace LorraZo.Report
{
    public class MigraDocReport
    {
        static MigraDocReport()
        {
            // PDFsharp 6 measures and renders text only with fonts from a resolver.
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new ReportFontResolver();
        }

        /// <summary>
        /// Runs in order: build the document, ensure the folder exists, write DDL, render, save,
        /// open; any failure logs and stops the remaining steps.
        /// </summary>
        public static void CreateTestPDFDocument(ReportTestResultsData testResultsData)
        {
            // The outer catch covers exceptions from building the document, which the inner blocks
            // do not reach.
            try
            {
                Document document = Documents.CreateTestResultDocument(testResultsData);

                // retrieve and create my output directory if necessary
                string saveAsLocation = testResultsData.SaveAsLocation;

                try
                {
                    // Directory.CreateDirectory does nothing if the folder already exists, so
                    // repeated runs into the same folder succeed.
                    Directory.CreateDirectory(saveAsLocation);
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                    return;
                }

                try
                {
                    // The DDL copy always uses the same name, so each run overwrites the previous
                    // one in that folder.
                    DdlWriter.WriteToFile(document,
                        saveAsLocation + @"\MigraDoc.mdddl");

                    // PDFsharp 6 always writes Unicode text and embeds fonts by its default policy.
                    PdfDocumentRenderer renderer =
                        new PdfDocumentRenderer();

                    renderer.Document = document;

                    renderer.RenderDocument();

                    // The file name is joined with a backslash as given, so SaveAsFilename must
                    // already carry any extension needed for Process.Start to find a viewer.
                    string filename = saveAsLocation + @"\" + testResultsData.SaveAsFilename;

                    renderer.PdfDocument.Save(filename);
                    // Process.Start with a document path opens it in whatever application the
                    // shell associates with the file.
                    System.Diagnostics.Process.Start(filename);
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                    return;
                }
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }

        public static void CreateTestRTFDocument(ReportTestResultsData testResultsData)
        {
            // Unlike the PDF path there is no try block, so exceptions from building, rendering or
            // opening reach the caller.
            Document document = Documents.CreateTestResultDocument(testResultsData);

            string ddl = DdlWriter.WriteToString(document);

            RtfDocumentRenderer renderer = new RtfDocumentRenderer();
            // The relative path "test.rtf" resolves against the process's current working
            // directory, and an existing file there is replaced.
            renderer.Render(document, "test.rtf", null);

            System.Diagnostics.Process.Start("test.rtf");
        }

        /// <summary>
        /// Same steps as the test PDF path, but the document is built from training results and
        /// saved under the training data's location and file name.
        /// </summary>
        public static void CreateTrainingPDFDocument(ReportTrainingResultsData trainingResultsData)
        {
            try
            {
                Document document = Documents.CreateTrainingResultDocument(trainingResultsData);

                // retrieve and create my output directory if necessary
                string saveAsLocation = trainingResultsData.SaveAsLocation;

                try
                {
                    Directory.CreateDirectory(saveAsLocation);
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                    return;
                }

                try
                {
                    DdlWriter.WriteToFile(document,
                        saveAsLocation + @"\MigraDoc.mdddl");

                    PdfDocumentRenderer renderer =
                        new PdfDocumentRenderer();

                    renderer.Document = document;

                    renderer.RenderDocument();

                    string filename = saveAsLocation + @"\" + trainingResultsData.SaveAsFilename;

                    renderer.PdfDocument.Save(filename);
                    System.Diagnostics.Process.Start(filename);
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                    return;
                }
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }
    }
}
