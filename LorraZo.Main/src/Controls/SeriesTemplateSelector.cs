/*
 * Chooses the chart series template for each SeriesData item: COLUMN gets the column template, while
 * LINE and every other type get the line template. The templates can be set from XAML. If they are
 * not, they are looked up once by key in the MultiChart container's resources and cached in the
 * properties. Items that are not SeriesData give null, and any failure is logged and also gives
 * null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.Controls
{
    /// <summary>
    /// DataTemplateSelector class to populate multiple charts with different series 
    /// </summary>
    public class SeriesTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LineSeriesTemplate { get; set; }
        public DataTemplate ColumnSeriesTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // When the container is not a MultiChart, the cast yields null and FindResource
                // throws, which leads to the catch block returning null.
                if (LineSeriesTemplate == null)
                    LineSeriesTemplate = (container as MultiChart).FindResource("LineSeriesTemplate") as DataTemplate;

                if (ColumnSeriesTemplate == null)
                    ColumnSeriesTemplate = (container as MultiChart).FindResource("ColumnSeriesTemplate") as DataTemplate;

                if (item is SeriesData)
                {
                    SeriesData sItem = item as SeriesData;
                    switch (sItem.SeriesType)
                    {
                        case GraphSeriesType.COLUMN:
                            return ColumnSeriesTemplate;
                        case GraphSeriesType.LINE:
                            return LineSeriesTemplate;
                        // Any series type other than COLUMN or LINE falls back to the line template.
                        default:
                            return LineSeriesTemplate;
                    }
                }
                return null;
            }
            catch(Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : SelectTemplate()");
                ErrorLogFile.LogException(ex);
                return null;
            }
        }
    }

}
