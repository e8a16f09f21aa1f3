/*
 * Turns a patient's report data into a MigraDoc document of A4 pages: a cover section, then one
 * main section that carries the clinic header, the page-number footer and every heading, chart and
 * data table. Each public entry point defines the styles, builds the cover section, then builds
 * the main section, and only then calls the section builders, because they all append to
 * document.LastSection. Each builder checks that its graph collection holds a valid graph, writes
 * a level-one heading, then passes the graphs to the single-graph or multiple-graph layout
 * routine. Those routines split the usable page width between data tables from Tables and charts
 * from Charts, using widths from UnitHelper. A failure inside a builder is logged and swallowed,
 * so the document comes back with whatever was added before the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorraZo.Common;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Model;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Fields;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Shapes.Charts;

namespace LorraZo.Report
{
    /// <summary>
    /// Stateless static builder. Its only shared state is the layout constants below, and every
    /// method writes into the MigraDoc document passed to it.
    /// </summary>
    public class Documents
    {
        /// <summary>
        /// Minimum width of a data table column. It is passed with TABLE_DEFAULT_NUM_COLS to
        /// UnitHelper.CalcDefaultColumnWidth to get the default column width for both table
        /// layouts.
        /// </summary>
        private static Unit TABLE_MIN_COLUMN_WIDTH = Unit.FromCentimeter(2);
        private static int TABLE_DEFAULT_NUM_COLS = 7;
        /// <summary>
        /// Height added for each legend entry when the strength overview chart has more than one
        /// series. With LEGEND_ENTRY_SPACING, 3 series add 9 × 3 + 5 × 2 = 37 points to the chart
        /// height.
        /// </summary>
        private static Unit LEGEND_ENTRY_HEIGHT = Unit.FromPoint(9);
        private static Unit LEGEND_ENTRY_SPACING = Unit.FromPoint(5);
        /// <summary>
        /// Base height of the full-width strength overview chart, before any legend allowance. The
        /// other charts built here are 6 cm high.
        /// </summary>
        private static Unit CHART_FULL_SIZE_HEIGHT = Unit.FromCentimeter(11);

        /// <summary>
        /// Returns null when given null data. Otherwise the main section holds, in this order, the
        /// strength overview chart, the strength tests, the cardio tests (cardio, mill and motion
        /// collections) and the extra tests. Each part is left out when it has no valid graph.
        /// </summary>
        public static Document CreateTestResultDocument(ReportTestResultsData reportTestResults)
        {
            if (reportTestResults == null) { return null; }

            // 1. Create a MigraDoc document.
            Document document = new Document();

            // 2. Define some basic document information
            document.Info.Title = "Report: Patient ... ";
            document.Info.Subject = "Test Results";
            document.Info.Author = "Company / Physiotherapist";

            // 3. Define the document styles
            DocStyles.DefineStyles(document);

            // 4. Create the cover section
            Section section = CreateSection(document);
            // The cover goes into its own first section, so it gets none of the header, footer or
            // page numbering set up on the main section.
            Cover.DefineCover(section, reportTestResults, StringResource.Strings.Label_TestReport);

            // 5. Create the main section (just to set the page margins) - needed when we add the footer .....
            section = CreateSection(document);
            // This second section remains the document's last section, so every Add call below
            // appends into it and shares its header, footer and margins. Adding another section
            // after this point would send all later content there instead.
            SetupMainSection(section, reportTestResults);

            // 6. Create the "Strength Summary" section
            AddTestStrengthOverviewSection(reportTestResults, document);

            // 7. Create the "Strength" section
            AddTestStrengthSection(reportTestResults, document);

            // 8. Create the "Cardio" section
            AddTestCardioSection(reportTestResults, document);

            // 9. Create the "Extra Tests" section
            AddTestManualSection(reportTestResults, document);

            return document;
        }

        /// <summary>
        /// Same build as CreateTestResultDocument, but with only a strength part and a cardio part.
        /// Both go through AddGraphSection, so graphs that share a SortID1 are grouped.
        /// </summary>
        public static Document CreateTrainingResultDocument(ReportTrainingResultsData reportTrainingResults)
        {
            if (reportTrainingResults == null) { return null; }

            // 1. Create a MigraDoc document.
            Document document = new Document();

            // 2. Define some basic document information
            document.Info.Title = "Report: Patient ... ";
            document.Info.Subject = "Training Results";
            document.Info.Author = "Company / Physiotherapist";

            // 3. Define the document styles
            DocStyles.DefineStyles(document);

            // 4. Create the cover section
            Section section = CreateSection(document);
            Cover.DefineCover(section, reportTrainingResults, StringResource.Strings.Label_TrainingReport);

            // 5. Create the main section (just to set the page margins) - needed when we add the footer .....
            section = CreateSection(document);
            SetupMainSection(section, reportTrainingResults);

            // 6. Create the "Strength" section
            AddTrainingStrengthSection(reportTrainingResults, document);

            // 7. Create the "Cardio" section
            AddTrainingCardioSection(reportTrainingResults, document);

            return document;
        }

        /// <summary>
        /// Sets the main section's top margin, its page numbering and, when the report asks for it,
        /// a company header table. Nothing happens when either argument is null. Any exception is
        /// logged instead of thrown, leaving the section as far as it got.
        /// </summary>
        private static void SetupMainSection(Section section, IReportResultsData reportResults)
        {
            if (section == null || reportResults == null) { return; }

            try
            {
                // Top Margin: Figured out empirically ...
                section.PageSetup.TopMargin = Unit.FromCentimeter(3.0);

                // Print page num at bottom-right of page
                section.PageSetup.StartingNumber = 1;

                // Create a header .......... I tried making this full page width - but didn't look too good ... So .....
                if (reportResults.IncludeCompanyDetails)
                {
                    // The table is sized to the width between this section's margins, so those
                    // margins must already be set, which CreateSection does.
                    Table table = CreateCompanyInfoTable(section, reportResults.CompanyDetails, reportResults.LogoImageDir);

                    HeaderFooter header = section.Headers.Primary;
                    header.Add(table);
                    header.Format.Alignment = ParagraphAlignment.Right;
                }

                Paragraph paragraph = new Paragraph();
                // The tab before the page field moves the number to the paragraph's next tab stop.
                // Where that stop sits depends on the paragraph's tab settings, not on this
                // method.
                paragraph.AddTab();
                paragraph.AddPageField();

                // Add the footer to the primary and to the even page footer, which are the same...

                section.Footers.Primary.Add(paragraph);
                // A MigraDoc object can belong to only one parent, so the even-page footer gets
                // its own copy of the paragraph instead of sharing the same instance.
                section.Footers.EvenPage.Add(paragraph.Clone());
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Builds a one-row, two-column table. The left cell holds the company name, address, email
        /// and phone as separate paragraphs, and the right cell holds the logo when its file
        /// exists. The logo column is just wide enough for the image, and the text column takes the
        /// rest of the section width.
        /// </summary>
        private static Table CreateCompanyInfoTable(Section section, CompanyInfo companyDetails, string logoImageDir)
        {
            Table table = new Table();

            Column column1 = table.AddColumn();     // This will contain company details
            Column column2 = table.AddColumn();     // This will contain the company logo image

            // Header row consists of company text & logo do description
            Row row1 = table.AddRow();
            row1.Style = "CoverTableRight";
            row1.VerticalAlignment = VerticalAlignment.Center;
            
            Image image = null;

            // Logo Image
            if (companyDetails.CompanyLogo != string.Empty)
            {
                string file = System.IO.Path.Combine(logoImageDir, companyDetails.CompanyLogo);
                if (System.IO.File.Exists(file))
                {
                    image = row1.Cells[1].AddImage(file);
                    // The fixed 2 cm logo width is also what column two is sized from below.
                    image.Width = Unit.FromCentimeter(2);
                }
            }

            // Company Text
            if (companyDetails.CompanyName != string.Empty)
            {
                // Each detail is added only when it is not an empty string, so blank fields leave
                // no empty lines in the header.
                row1.Cells[0].AddParagraph(companyDetails.CompanyName);
            }
            string address = FormatHelper.FormatCompanyAddress(companyDetails);
            if (address != string.Empty) { row1.Cells[0].AddParagraph(address); }

            if (companyDetails.CompanyEmail != string.Empty) { row1.Cells[0].AddParagraph(companyDetails.CompanyEmail); }
            if (companyDetails.CompanyTelNo != string.Empty) { row1.Cells[0].AddParagraph(companyDetails.CompanyTelNo); }

            // Set Column Widths to the full page width
            Unit totalWidth = UnitHelper.GetAvailableWidth(section);

            // Example: with a logo, column two is 2 cm plus half of
            // UnitHelper.TABLE_PADDING_WIDTH; without a logo it is only that half padding. Column
            // one gets totalWidth minus this amount, so the two columns always add up to the
            // available width.
            Unit width2 = ((image != null) ? image.Width : 0) + UnitHelper.TABLE_PADDING_WIDTH / 2f;
            Unit width1 = totalWidth - width2;

            column2.Width = width2;
            column1.Width = width1;

            return table;
        }

        /// <summary>
        /// Adds the strength summary as one full-width chart under the graph's own title, only when
        /// IsSingleGraphValid accepts the overview graph.
        /// </summary>
        private static void AddTestStrengthOverviewSection(ReportTestResultsData reportTestResults, Document document)
        {
            if (reportTestResults == null || document == null) { return; }

            try
            {
                // Check if the summary strength graph is valid
                if (ReportTestResultsData.IsSingleGraphValid(reportTestResults.StrengthOverviewGraph))
                {
                    string title = reportTestResults.StrengthOverviewGraph.GraphTitle;
                    AddHeading1(document, title);

                    // Always try to use the full section width to create the chart, but if it's vertical legend then increase the height ....
                    Unit chartWidth = UnitHelper.GetAvailableWidth(document);

                    Unit chartHeight = CHART_FULL_SIZE_HEIGHT;
                    // Add some more height to accommodate vertical legend, if present ....
                    if (reportTestResults.StrengthOverviewGraph.HasMultipleSeries)
                    {
                        int numSeries = reportTestResults.StrengthOverviewGraph.NumSeries;
                        // Example: 3 series give 11 cm + 3 × 9 pt + 2 × 5 pt = 11 cm + 37 pt. A
                        // single series keeps the plain 11 cm.
                        chartHeight = chartHeight + LEGEND_ENTRY_HEIGHT * numSeries + LEGEND_ENTRY_SPACING * (numSeries - 1);
                    }

                    Chart chart = Charts.DefineChart(reportTestResults.StrengthOverviewGraph, chartWidth, chartHeight);
                    // Charts.DefineChart can return null; in that case the heading stays on the
                    // page without a chart.
                    if (chart != null) { document.LastSection.Add(chart); }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Unlike the cardio and training parts, the strength test graphs are not grouped by
        /// SortID1. Each one is laid out with its own data table beside its chart.
        /// </summary>
        private static void AddTestStrengthSection(ReportTestResultsData reportTestResults, Document document)
        {
            if (reportTestResults == null || document == null) { return; }

            try
            {
                if (ReportTestResultsData.DoesCollectionContainValidGraph(reportTestResults.StrengthGraphCollection))
                {
                    string title = StringResource.Strings.Label_StrengthTests;
                    AddHeading1(document, title);

                    // Add graphs to document - pass in the viewmodels direct as it contains all of the info needed to create the table/chart.
                    if (reportTestResults.StrengthGraphCollection != null) { AddSingleGraphSection(document, reportTestResults.StrengthGraphCollection.ToList()); }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private static void AddTestCardioSection(ReportTestResultsData reportTestResults, Document document)
        {
            if (reportTestResults == null || document == null) { return; }

            try
            {
                // The Cardio heading is written once if any of the three collections has a valid
                // graph. Each collection is then grouped and laid out on its own, so graphs from
                // different collections are never mixed. The null checks are still needed, because
                // one valid collection does not mean the others exist.
                if (ReportTestResultsData.DoesCollectionContainValidGraph(reportTestResults.CardioGraphCollection) ||
                    ReportTestResultsData.DoesCollectionContainValidGraph(reportTestResults.MillGraphCollection) ||
                    ReportTestResultsData.DoesCollectionContainValidGraph(reportTestResults.MotionGraphCollection))
                {
                    //add the heading "Cardio"
                    string title = StringResource.Strings.Button_CardioTests;
                    AddHeading1(document, title);

                    // Add graphs to document - pass in the viewmodels direct as it contains all of the info needed to create the table/chart.
                    if (reportTestResults.CardioGraphCollection != null) { AddGraphSection(document, reportTestResults.CardioGraphCollection.ToList()); }
                    if (reportTestResults.MillGraphCollection != null) { AddGraphSection(document, reportTestResults.MillGraphCollection.ToList()); }
                    if (reportTestResults.MotionGraphCollection != null) { AddGraphSection(document, reportTestResults.MotionGraphCollection.ToList()); }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Extra tests use the same layout as strength tests: one table and one chart per graph.
        /// </summary>
        private static void AddTestManualSection(ReportTestResultsData reportTestResults, Document document)
        {
            if (reportTestResults == null || document == null) { return; }

            try
            {
                if (ReportTestResultsData.DoesCollectionContainValidGraph(reportTestResults.ManualGraphCollection))
                {
                    //add the heading "Extra Tests"
                    string title = StringResource.Strings.Button_ExtraTests;
                    AddHeading1(document, title);

                    // Add graphs to document - pass in the viewmodels direct as it contains all of the info needed to create the table/chart.
                    if (reportTestResults.ManualGraphCollection != null) { AddSingleGraphSection(document, reportTestResults.ManualGraphCollection.ToList()); }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Training strength graphs go through AddGraphSection and are grouped by SortID1, so a
        /// test with several graphs gets the multi-chart layout.
        /// </summary>
        private static void AddTrainingStrengthSection(ReportTrainingResultsData reportTrainingResults, Document document)
        {
            if (reportTrainingResults == null || document == null) { return; }

            try
            {
                if (ReportTrainingResultsData.DoesCollectionContainValidGraph(reportTrainingResults.StrengthGraphCollection))
                {
                    string title = StringResource.Strings.Label_StrengthTraining;
                    AddHeading1(document, title);

                    // Add graphs to document
                    if (reportTrainingResults.StrengthGraphCollection != null) { AddGraphSection(document, reportTrainingResults.StrengthGraphCollection.ToList()); }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private static void AddTrainingCardioSection(ReportTrainingResultsData reportTrainingResults, Document document)
        {
            if (reportTrainingResults == null || document == null) { return; }

            try
            {
                if (ReportTrainingResultsData.DoesCollectionContainValidGraph(reportTrainingResults.CardioGraphCollection))
                {
                    string title = StringResource.Strings.Label_CardioTraining;
                    AddHeading1(document, title);

                    // Add graphs to document
                    if (reportTrainingResults.CardioGraphCollection != null) { AddGraphSection(document, reportTrainingResults.CardioGraphCollection.ToList()); }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        // 0. Generic method to detect if the collection has multiple series, and call the appropriate display routine ...
        private static void AddGraphSection(Document document, List<GraphDataViewModel> graphCollection)
        {
            // Groups the graphs by SortID1 and handles the groups in ascending SortID1 order. A
            // group of one goes to the side-by-side table-and-chart layout; larger groups are
            // sorted by SortID2 and go to the multi-chart layout. Example: SortID1 values 5, 3, 5
            // give group 3 with one graph first, then group 5 with two.
            if (document == null || graphCollection == null || graphCollection.Count <= 0) { return; }

            //create a list of IDs that they represent.
            List<int> testIDs = graphCollection.Select(g => g.SortID1).Distinct().ToList();
            if (testIDs == null) { return; }

            // Put them in chronological order..
            testIDs.Sort();

            // Loop through them and add the individual sections to the document for each testID.
            foreach (int testID in testIDs)
            {
                // find all the graphs that are the same test
                List<GraphDataViewModel> graphs = graphCollection.Where(g => g.SortID1 == testID).ToList();

                if (graphs.Count == 1)
                {
                    // if there is only one graph
                    AddSingleGraphSection(document, graphs);
                }
                else
                {
                    // order the graphs by sortid
                    List<GraphDataViewModel> orderedGraphs = graphs.OrderBy(g => g.SortID2).ToList();
                    // SortID2 sets the order of the graph columns in the combined data tables and
                    // of the charts in the grid.
                    AddMultipleGraphSection(document, orderedGraphs);
                }
            }
        }

        // 1. Single section - where there are no series, or there are multiple series but all the data is the same so only one graph needs to be shown
        private static void AddSingleGraphSection(Document document, List<GraphDataViewModel> graphs)
        {
            // Lays out each graph as one borderless row, under a level-two heading when its title
            // is not empty. The data table sits on the left in 40% of the available width, and a 6
            // cm high chart sits on the right in the other 60%.
            if (document == null || graphs == null || graphs.Count <= 0) { return; }
            
            // The available width is the full page width between the margins
            Unit containerWidth = UnitHelper.GetAvailableWidth(document);

            // The chart column will be of a fixed width.
            Unit chartColWidth = (double)containerWidth * 0.60;
            // tableColWidth only serves to subtract the chart's share. With 16 cm available, the
            // chart column is 9.6 cm and the table column (tableColWidthAdj) is 6.4 cm.
            Unit tableColWidth = chartColWidth;

            // The remaining space is the width of the data table column
            Unit tableColWidthAdj = containerWidth - tableColWidth;

            Unit tableRowWidth;
            Unit tableRowWidthAdj;

            Unit defaultColWidth = UnitHelper.CalcDefaultColumnWidth(document, TABLE_MIN_COLUMN_WIDTH, TABLE_DEFAULT_NUM_COLS);
            // The two widths from UnitHelper are computed once for the whole list and passed to
            // every Tables.Define2ColumnTable call, so all the tables from this call line up.
            UnitHelper.Calc2ColumnWidths(document, graphs, tableColWidthAdj, defaultColWidth, out tableRowWidth, out tableRowWidthAdj);

            //order the list by path first to make sure that the output list is in the correct order.
            var orderedGraphs = graphs.OrderBy(g => g.SortID1).ToList();
            if (orderedGraphs == null) { return; }

            // Graphs are taken in ascending SortID1. Graphs with equal SortID1 keep their input
            // order, because LINQ OrderBy is a stable sort.
            foreach (GraphDataViewModel graph in orderedGraphs)
            {
                if (graph.GraphTitle != string.Empty) { AddHeading2(document, graph.GraphTitle); }

                // Create a 'container' table that contains a row with 2 columns - one for the data table and one for the chart
                Table containerTable = new Table();
                containerTable.Borders.Visible = false;
                // Padding of 5 points above and below separates consecutive graph rows, and zero
                // side padding lets the two columns use the full width.
                containerTable.TopPadding = 5;
                containerTable.BottomPadding = 5;
                containerTable.LeftPadding = 0;
                containerTable.RightPadding = 0;
                Column column1 = containerTable.AddColumn(tableColWidthAdj);
                column1.Format.Alignment = ParagraphAlignment.Left;
                Column column2 = containerTable.AddColumn(chartColWidth);
                column2.Format.Alignment = ParagraphAlignment.Left;
                Row row = containerTable.AddRow();
                row.VerticalAlignment = VerticalAlignment.Top;

                Table table = Tables.Define2ColumnTable(graph, tableRowWidth, tableRowWidthAdj);
                Chart chart = Charts.DefineChart(graph, chartColWidth, MigraDoc.DocumentObjectModel.Unit.FromCentimeter(6));

                // If the table or chart is null, its cell stays empty, but the container row is
                // still added.
                if (table != null) { containerTable[0, 0].Elements.Add(table); }
                if (chart != null) { containerTable[0, 1].Add(chart); }

                if (containerTable != null) { document.LastSection.Add(containerTable); }
            }
        }

        // 2. Multi Section - multiple charts / data tables continuously are added down the page.
        private static void AddMultipleGraphSection(Document document, List<GraphDataViewModel> graphs)
        {
            // Lays out all graphs of one test. It writes one level-two heading taken from the
            // first graph, then one or more data tables that hold the graphs as columns, then a
            // grid of charts with two per row in portrait and three in landscape.
            if (document == null || graphs == null || graphs.Count <= 0) { return; }

            // The available width is the full page width between the margins
            Unit containerWidth = UnitHelper.GetAvailableWidth(document);

            // Add 1 Heading outside of tables    *****
            GraphDataViewModel g = graphs.FirstOrDefault();
            if (g != null)
            {
                string title = g.GraphTitle;
                if (title != string.Empty) { AddHeading2(document, title); }
            }

            // Calculate column widths - replacing param: Unit.FromCentimeter(2.0)    ******
            Unit tableRowWidth;
            Unit defaultColWidth = UnitHelper.CalcDefaultColumnWidth(document, TABLE_MIN_COLUMN_WIDTH, TABLE_DEFAULT_NUM_COLS);
            // tableRowWidth, returned by UnitHelper, decides together with the container width how
            // many graph columns fit in one table.
            UnitHelper.CalcMultiColumnWidth(document, graphs, defaultColWidth, out tableRowWidth);

            int maxNumItems = graphs.Count;
            // maxNumItems is overwritten through the out parameter with the number of graphs each
            // table holds.
            int numTables = UnitHelper.GetNumTables(containerWidth, tableRowWidth, maxNumItems, out maxNumItems);
            for (int t = 1; t <= numTables; t++)
            {
                // Indexes are 1-based and inclusive. With 4 graphs per table and 10 graphs, the
                // tables cover 1–4, 5–8 and 9–10, and Math.Min caps the last one.
                int startIDX = ((t - 1) * maxNumItems) + 1;
                int endIDX = Math.Min(t * maxNumItems, graphs.Count);
                
                Table table = Tables.DefineMultiColumnTable(graphs, tableRowWidth, startIDX, endIDX);
                // An empty 5 mm paragraph follows each table, so consecutive tables and the chart
                // grid do not touch.
                if (table != null) { document.LastSection.Add(table); document.LastSection.Add(CreateEmptyParagraph()); }
            }

            // Determine how many charts to display horizontally based upon portrait/landscape orientation
            Unit chartWidth;
            Unit chartWidthAdj;
            int maxColNum;

            // Orientation is read from the last section, which CreateSection copied from the
            // document default.
            PageSetup pageSetup = document.LastSection.PageSetup;
            if (pageSetup.Orientation == Orientation.Portrait)
            {
                maxColNum = 2;

                chartWidth = (double)containerWidth * 0.48;     // 48% of full width with spacing between charts
            }
            else
            {
                maxColNum = 3;

                chartWidth = (double)containerWidth * 0.30;
            }

            // The grid has maxColNum − 1 columns of chartWidthAdj plus one column of chartWidth,
            // so the columns always fill the width exactly. In portrait with 16 cm, charts are
            // 7.68 cm and the columns are 8.32 cm and 7.68 cm; in landscape the columns are 35%,
            // 35% and 30% of the width. Each chart is only chartWidth wide, so a wider column
            // leaves a gap after its chart.
            chartWidthAdj = ((double)containerWidth - (double)chartWidth) / (maxColNum - 1);

            // Example in portrait: 5 graphs give (5 + 2 - 1) / 2 = 3 rows, enough for graph indexes
            // 0 to 4.
            int numRows = (graphs.Count + maxColNum - 1) / maxColNum;

            // Create a 'container' table that contains multiple rows with 2 columns (chart + spacing column)
            Table containerTable = new Table();
            containerTable.Borders.Visible = false;
            containerTable.TopPadding = 5;
            containerTable.BottomPadding = 5;
            containerTable.LeftPadding = 0;
            containerTable.RightPadding = 0;
            for (int c = 1; c < maxColNum; c++)
            {
                containerTable.AddColumn(chartWidthAdj);
            }
            containerTable.AddColumn(chartWidth);

            // All rows are created first, because charts are placed by indexing
            // containerTable[row, col], and that needs the row to exist already.
            for (int r = 1; r <= numRows; r++)
            {
                Row rw = containerTable.AddRow();
                rw.VerticalAlignment = VerticalAlignment.Top;
            }

            // Add graphs to the container table ....
            for (int i = 0; i < graphs.Count; i++)
            {
                GraphDataViewModel graph = graphs[i];

                Chart chart = Charts.DefineChart(graph, chartWidth, MigraDoc.DocumentObjectModel.Unit.FromCentimeter(6));
                if (chart != null)
                {
                    // Graphs fill the grid left to right, then top to bottom. In landscape, the
                    // graph at index 4 goes to row 1, column 1. A null chart leaves its cell empty
                    // and does not shift the charts after it.
                    int rowNum = i / maxColNum;            // eg: 7/2 = 3
                    int colNum = i % maxColNum;            // eg: 7%2 = 1

                    containerTable[rowNum, colNum].Add(chart);
                }
            }

            if (containerTable != null) { document.LastSection.Add(containerTable); }
        }

        #region Report Helper Methods

        /// <summary>
        /// Adds a section with A4 width and height, plus margins and orientation copied from the
        /// document defaults. Returns null if document is null, or if anything throws (after
        /// logging the exception).
        /// </summary>
        private static Section CreateSection(Document document)
        {
            if (document == null) { return null; }

            try
            {
                Section section = document.AddSection();

                Unit pageWidth;
                Unit pageHeight;
                // GetPageSize supplies the A4 dimensions, which are stored in PageWidth and
                // PageHeight as well as in the page format.
                PageSetup.GetPageSize(PageFormat.A4, out pageWidth, out pageHeight);

                section.PageSetup.PageFormat = PageFormat.A4;
                section.PageSetup.PageWidth = pageWidth;
                section.PageSetup.PageHeight = pageHeight;

                // copy the settings from the default sections margins
                section.PageSetup.LeftMargin = document.DefaultPageSetup.LeftMargin;
                section.PageSetup.RightMargin = document.DefaultPageSetup.RightMargin;
                section.PageSetup.TopMargin = document.DefaultPageSetup.TopMargin;
                section.PageSetup.BottomMargin = document.DefaultPageSetup.BottomMargin;
                section.PageSetup.Orientation = document.DefaultPageSetup.Orientation;
                                
                return section;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a paragraph whose line height is exactly 5 mm, used as a fixed vertical gap after
        /// each multi-graph data table.
        /// </summary>
        private static Paragraph CreateEmptyParagraph()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Format.LineSpacingRule = LineSpacingRule.Exactly;
            paragraph.Format.LineSpacing = Unit.FromMillimeter(5);

            return paragraph;
        }

        /// <summary>
        /// Writes into the last section using a style name that DocStyles.DefineStyles must already
        /// have defined. The title is passed on unchanged.
        /// </summary>
        private static void AddHeading1(Document document, string title)
        {
            if (document == null) { return; }
            document.LastSection.AddParagraph(title, "Heading1");
        }

        private static void AddHeading2(Document document, string title)
        {
            if (document == null) { return; }
            document.LastSection.AddParagraph(title, "Heading2");
        }

        #endregion

        #region Report Debug Methods

        /// <summary>
        /// Debug helper that writes every page setup property to the log, then the page width in
        /// several units and the A4 size, for checking layout sums. Exceptions are logged.
        /// </summary>
        private static void PrintPageSetup(PageSetup pageSetup)
        {
            try
            {
                ErrorLogFile.LogRaw("BottomMargin: " + pageSetup.BottomMargin);
                ErrorLogFile.LogRaw("Comment: " + pageSetup.Comment);
                ErrorLogFile.LogRaw("DifferentFirstPageHeaderFooter: " + pageSetup.DifferentFirstPageHeaderFooter);
                ErrorLogFile.LogRaw("FooterDistance: " + pageSetup.FooterDistance);
                ErrorLogFile.LogRaw("HeaderDistance: " + pageSetup.HeaderDistance);
                ErrorLogFile.LogRaw("HorizontalPageBreak: " + pageSetup.HorizontalPageBreak);
                ErrorLogFile.LogRaw("LeftMargin: " + pageSetup.LeftMargin);
                ErrorLogFile.LogRaw("MirrorMargins: " + pageSetup.MirrorMargins);
                ErrorLogFile.LogRaw("OddAndEvenPagesHeaderFooter: " + pageSetup.OddAndEvenPagesHeaderFooter);
                ErrorLogFile.LogRaw("Orientation: " + pageSetup.Orientation);
                ErrorLogFile.LogRaw("PageFormat: " + pageSetup.PageFormat);
                ErrorLogFile.LogRaw("PageHeight: " + pageSetup.PageHeight);
                ErrorLogFile.LogRaw("PageWidth: " + pageSetup.PageWidth);
                ErrorLogFile.LogRaw("RightMargin: " + pageSetup.RightMargin);
                ErrorLogFile.LogRaw("StartingNumber: " + pageSetup.StartingNumber);
                ErrorLogFile.LogRaw("TopMargin: " + pageSetup.TopMargin);

                ErrorLogFile.LogRaw(Environment.NewLine + "PageWidth - various formats");
                ErrorLogFile.LogRaw("PageWidth (Point): " + pageSetup.PageWidth.Point);
                ErrorLogFile.LogRaw("PageWidth (Centimeter): " + pageSetup.PageWidth.Centimeter);
                ErrorLogFile.LogRaw("PageWidth (Inch): " + pageSetup.PageWidth.Inch);
                ErrorLogFile.LogRaw("PageWidth (Millimeter): " + pageSetup.PageWidth.Millimeter);
                ErrorLogFile.LogRaw("PageWidth (Pica): " + pageSetup.PageWidth.Pica);

                ErrorLogFile.LogRaw(Environment.NewLine + "PageFormat.A4");

                Unit pageWidth;
                Unit pageHeight;
                PageSetup.GetPageSize(PageFormat.A4, out pageWidth, out pageHeight);

                ErrorLogFile.LogRaw("   Width: " + pageWidth);
                ErrorLogFile.LogRaw("   Height: " + pageHeight);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        private static void Test_GetMaxWordLen()
        {
            
        }

        /// <summary>
        /// Debug helper that adds the first graph's chart eight times, each under a heading naming
        /// its x-axis tick label angle, from −45 to 90 degrees. Every copy is a separate clone,
        /// because each is added to the section on its own and carries its own orientation.
        /// MigraDoc 6 has no tick label orientation, so the copies are now alike.
        /// </summary>
        private static void Test_TickLabelOrientation(Document document, List<GraphDataViewModel> graphs)
        {
            if (graphs == null || graphs.Count <= 0) { return; }

            Chart chart = Charts.DefineChart(graphs[0], Unit.FromCentimeter(16), Unit.FromCentimeter(11));

            document.LastSection.AddParagraph("JUST TESTING.....", "Heading2");

            document.LastSection.AddParagraph("angle=0", "Heading2");
            Chart clone1 = chart.Clone();
            document.LastSection.Add(clone1);

            document.LastSection.AddParagraph("angle=20", "Heading2");
            Chart clone2 = chart.Clone();
            document.LastSection.Add(clone2);

            document.LastSection.AddParagraph("angle=30", "Heading2");
            Chart clone3 = chart.Clone();
            document.LastSection.Add(clone3);

            document.LastSection.AddParagraph("angle=45", "Heading2");
            Chart clone4 = chart.Clone();
            document.LastSection.Add(clone4);

            document.LastSection.AddParagraph("angle=65", "Heading2");
            Chart clone5 = chart.Clone();
            document.LastSection.Add(clone5);

            document.LastSection.AddParagraph("angle=75", "Heading2");
            Chart clone6 = chart.Clone();
            document.LastSection.Add(clone6);

            document.LastSection.AddParagraph("angle=90", "Heading2");
            Chart clone7 = chart.Clone();
            document.LastSection.Add(clone7);

            document.LastSection.AddParagraph("angle=-45", "Heading2");
            Chart clone8 = chart.Clone();
            document.LastSection.Add(clone8);
        }

        #endregion
    }
}
