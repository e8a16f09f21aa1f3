/*
 * Fills one document section with the report's cover: an optional company block, a title
 * underlined by a rule, a two-column table of patient details with rows for each injury, and a
 * footer holding the creation date. Each include flag on the results object decides whether its
 * row is added. Every labelled row goes through AddRowToTable, which also measures the label in
 * the CoverTableLeft font. Once all rows exist, the widest label sets the first column's width and
 * the second column gets the rest of the section width. The styles named here must already exist
 * on the document, so DocStyles.DefineStyles has to run first.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Tables;

using LorraZo.Model;
using LorraZo.Business;
using LorraZo.DataAccess;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;

namespace LorraZo.Report
{
    /// <summary>
    /// Class for creating the cover page for the report
    /// </summary>
    public class Cover
    {
        /// <summary>
        /// Define the attributes of the cover page
        /// </summary>
        public static void DefineCover(Section section, IReportResultsData reportResults, String reportTitle)
        {
            // A missing section or results object leaves the section unchanged, and nothing is
            // thrown to the caller.
            if ((section == null) || (reportResults == null))
            {
                return;
            }

            try
            {
                Paragraph paragraph;
                Patient patient = reportResults.PatientData;
                List<Indication> indications = reportResults.IndicationData;

                // The company block, when included, is added first so it sits above the title.
                if (reportResults.IncludeCompanyDetails)
                {
                    AddCompanyDetails(section, reportResults.CompanyDetails, reportResults.LogoImageDir);
                }

                //
                // add report title
                paragraph = section.AddParagraph(reportTitle);
                paragraph.Format.Borders.Bottom = new Border { Style = BorderStyle.Single, Width = Unit.FromPoint(1) };
                paragraph.Format.Borders.DistanceFromBottom = Unit.FromCentimeter(0.25);
                paragraph.Format.Font.Size = Unit.FromPoint(16);
                paragraph.Format.Font.Color = Colors.DarkRed;
                paragraph.Format.SpaceBefore = Unit.FromCentimeter(1);
                paragraph.Format.SpaceAfter = Unit.FromCentimeter(1);

                //
                // add patient details
                Table table = section.AddTable();
                // Five points of bottom padding per cell keep the detail rows apart.
                table.BottomPadding = Unit.FromPoint(5);
                Column column1 = table.AddColumn();
                Column column2 = table.AddColumn();
                String col1Text = "";
                String col2Text = "";
                Unit measuredWidth = Unit.FromPoint(0);
                // maxColWidth holds the widest label measured so far. Column widths can only be
                // set once every row is known, so they are fixed after the last row.
                Unit maxColWidth = Unit.FromPoint(0);

                //
                // add name
                col1Text = Strings.Label_Patient + ":";
                col2Text = patient.FirstName + " " + patient.Surname;
                // Only the label's width comes back, so long values such as addresses never widen
                // the first column; they wrap inside the second.
                measuredWidth = AddRowToTable(table, col1Text, col2Text);
                maxColWidth = Math.Max(maxColWidth, measuredWidth);

                //
                // add Custom ID
                if (reportResults.IncludeCustomID)
                {
                    col1Text = Strings.Label_CustomID + ":";
                    col2Text = patient.CustomID;
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                //
                // add Address
                if (reportResults.IncludeAddress)
                {
                    col1Text = Strings.Label_Address + ":";
                    // The four address parts are joined with fixed separators whether or not they
                    // are empty, unlike the company address formatter.
                    col2Text = patient.Street + ", " + patient.Postcode + ", " + patient.City + ", " + patient.Country;
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                //
                // add Email
                if (reportResults.IncludeEmail)
                {
                    col1Text = Strings.Addr_Email + ":";
                    col2Text = patient.Email;
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                //
                // add Phone No.
                if (reportResults.IncludePhoneNo)
                {
                    col1Text = Strings.Addr_PhoneNo + ":";
                    col2Text = patient.PhoneNo;
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                // An empty row serves as a spacer between contact and personal details, and its
                // measured width is ignored so it never affects column sizing.
                AddRowToTable(table, "", "");

                //
                // add Gender
                if (reportResults.IncludeGender)
                {
                    col1Text = Strings.Label_Gender + ":";
                    // Any gender value other than Male is printed with the Female string.
                    col2Text = patient.GenderEnum == LorraZo.Model.Enums.Gender.MALE ? StringLibrary.GetGenderString(LorraZo.Model.Enums.Gender.MALE) : StringLibrary.GetGenderString(LorraZo.Model.Enums.Gender.FEMALE);
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                //
                // add DOB
                if (reportResults.IncludeDOB)
                {
                    col1Text = Strings.Label_DOB + ":";
                    col2Text = ConvertToDisplay.GetDateFormattedString(patient.DateOfBirth);
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                //
                // add height
                if (reportResults.IncludeHeight)
                {
                    col1Text = Strings.Quantity_Height + ":";
                    col2Text = patient.Height.ToString();
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                //
                // add weight
                if (reportResults.IncludeWeight)
                {
                    col1Text = Strings.Quantity_Weight + ":";
                    col2Text = patient.Weight.ToString();
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                //
                // add max HR
                if (reportResults.IncludeMaxHr)
                {
                    col1Text = Strings.Quantity_HrMax + ":";
                    col2Text = patient.MaxHR.ToString();
                    measuredWidth = AddRowToTable(table, col1Text, col2Text);
                    maxColWidth = Math.Max(maxColWidth, measuredWidth);
                }

                // add Indications
                if (indications != null)
                {
                    // Each indication gets its own block, opened by a spacer row, so several
                    // injuries are listed one after another under the same two columns.
                    foreach (Indication indication in indications)
                    {
                        AddRowToTable(table, "", "");
                        //
                        // Injury type
                        if (reportResults.IncludeIndication)
                        {
                            col1Text = Strings.Label_Indication + ":";
                            // Injury, physiotherapist and referring clinic are stored as IDs on
                            // the indication and become display text through GlobalData lookups.
                            col2Text = GlobalData.Injury(indication.InjuryID);
                            measuredWidth = AddRowToTable(table, col1Text, col2Text);
                            maxColWidth = Math.Max(maxColWidth, measuredWidth);
                        }

                        //
                        // Indication details
                        if (reportResults.IncludeIndicationDetails)
                        {
                            col1Text = Strings.Label_Notes + ":";
                            col2Text = indication.Remarks;
                            measuredWidth = AddRowToTable(table, col1Text, col2Text);
                            maxColWidth = Math.Max(maxColWidth, measuredWidth);
                        }

                        //
                        // Physiotherapist
                        if (reportResults.IncludePhysiotherapist)
                        {
                            col1Text = Strings.Label_Physio + ":";
                            col2Text = GlobalData.Physio(indication.PhysioID);
                            measuredWidth = AddRowToTable(table, col1Text, col2Text);
                            maxColWidth = Math.Max(maxColWidth, measuredWidth);
                        }

                        //
                        // Referring Clinic
                        if (reportResults.IncludeReferClinic)
                        {
                            col1Text = Strings.Label_ReferringClinic + ":";
                            ReferClinic referClinic = GlobalData.ReferClinic(indication.ReferClinicID);
                            // When no clinic is found for the ID, the labelled row is still added
                            // with an empty value. Otherwise the clinic, physician and phone
                            // number are joined by commas.
                            col2Text = (referClinic != null) ? referClinic.Clinic + ", " + referClinic.Physician + ", " + referClinic.PhoneNo : "";
                            measuredWidth = AddRowToTable(table, col1Text, col2Text);
                            maxColWidth = Math.Max(maxColWidth, measuredWidth);
                        }
                    }
                }

                //
                // set column widths
                Unit availableWidth = UnitHelper.GetAvailableWidth(section);
                // Column 1 is the widest label plus table padding: a 60 pt label with padding P
                // gives 60 + P points. Column 2 gets the section's available width minus that, so
                // the two columns together fill the available width.
                column1.Width = Unit.FromPoint(maxColWidth + UnitHelper.TABLE_PADDING_WIDTH);
                column2.Width = Unit.FromPoint(availableWidth - column1.Width);

                //
                // temp foot information
                paragraph = section.Footers.Primary.AddParagraph(Strings.Label_ReportCreated + ": ");
                {
                    // The date field is filled in when the document is rendered, using the
                    // day-month-year format from ConvertToDisplay. The top rule 0.25 cm above the
                    // text sets this primary-footer line apart from the page body. The braces only
                    // limit the scope of format.
                    String format = ConvertToDisplay.GetDateFormat_DMY();
                    paragraph.AddDateField(format);
                    paragraph.Format.Borders.Top = new Border { Style = BorderStyle.Single, Width = Unit.FromPoint(1) };
                    paragraph.Format.Borders.DistanceFromTop = Unit.FromCentimeter(0.25);
                }
            }
            catch (Exception ex)
            {
                // catch here to ensure cover failure doesn't stop full report creation
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Add Company Name/Logo/Address/Email/Tel.No. to report for the given company
        /// </summary>
        private static void AddCompanyDetails(Section section, CompanyInfo companyDetails, String logoImageDir)
        {
            // The company is laid out as a single table row, with its text lines stacked in the
            // first cell and the logo in the second.
            Table table = section.AddTable();
            Column column1 = table.AddColumn();
            Column column2 = table.AddColumn();
            Row row = table.AddRow();
            // CoverTableRight right-aligns the text in the first cell, next to the logo column,
            // and vertical centring lines up both cells.
            row.Style = "CoverTableRight";
            row.VerticalAlignment = VerticalAlignment.Center;

            Image image = null;

            //
            // add company logo
            if (companyDetails.CompanyLogo != String.Empty)
            {
                // The logo name is resolved against the logo directory. A missing file is skipped
                // silently, which leaves image null and shrinks the logo column to padding only.
                String imagePath = System.IO.Path.Combine(logoImageDir, companyDetails.CompanyLogo);
                if (File.Exists(imagePath))
                {
                    image = row.Cells[1].AddImage(imagePath);
                    // Fixing the logo at 4 cm also fixes the width computed below for column 2.
                    image.Width = Unit.FromCentimeter(4);
                }
            }

            //
            // add company name
            if (companyDetails.CompanyName != String.Empty)
            {
                // Name, address, email and phone each become a separate paragraph in the first
                // cell, in that order, and empty values are left out.
                row.Cells[0].AddParagraph(companyDetails.CompanyName);
            }

            //
            // add company address
            String strAddress = FormatHelper.FormatCompanyAddress(companyDetails);
            if (strAddress != String.Empty)
            {
                row.Cells[0].AddParagraph(strAddress);
            }

            //
            // add company email
            if (companyDetails.CompanyEmail != String.Empty)
            {
                row.Cells[0].AddParagraph(companyDetails.CompanyEmail);
            }

            //
            // add company tel no
            if (companyDetails.CompanyTelNo != String.Empty)
            {
                row.Cells[0].AddParagraph(companyDetails.CompanyTelNo);
            }

            //
            // set column widths
            Unit availableWidth = UnitHelper.GetAvailableWidth(section);
            // Column 2 is the image width plus padding, so a 4 cm logo gives 4 cm plus padding, or
            // padding alone without a logo. Column 1 takes the remaining available width.
            column2.Width = Unit.FromPoint(((image != null) ? image.Width : 0) + UnitHelper.TABLE_PADDING_WIDTH);
            column1.Width = Unit.FromPoint(availableWidth - column2.Width);
        }

        /// <summary>
        /// Add a new row to the specified table with the given column contents
        /// </summary>
        /// <param name="table">Table to add row to</param>
        /// <param name="col1Text">Column 1 text</param>
        /// <param name="col2Text">Column 2 text</param>
        private static Unit AddRowToTable(Table table, String col1Text, String col2Text)
        {
            // Every row uses CoverTableLeft, so label and value share one font. The label is then
            // measured with that same style's font, so the returned width matches the printed
            // text.
            Row row = table.AddRow();
            row.Style = "CoverTableLeft";
            row.Cells[0].AddParagraph(col1Text);
            row.Cells[1].AddParagraph(col2Text);

            // The style is looked up through the table's document, so the table must already
            // belong to a document whose styles include CoverTableLeft.
            Style style = table.Document.Styles["CoverTableLeft"];
            var font = UnitHelper.StyleToXFont(style);
            Unit measuredWidth = UnitHelper.MeasureStringWidth(col1Text, font);

            return measuredWidth;
        }
    }
}
