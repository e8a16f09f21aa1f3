/*
 * A chart that shows a variable number of series, each built from a data item. SeriesSource holds
 * the items (for LorraZo the SeriesData of a GraphDataViewModel). For every item a DataTemplate is
 * chosen, by SeriesTemplateSelector when one is set (SeriesTemplateSelector picks the
 * "LineSeriesTemplate" or "ColumnSeriesTemplate" resource of this chart by the item's series
 * type), otherwise SeriesTemplate. The template's root must be a chart Series (LineSeries or
 * ColumnSeries); it gets the item as DataContext, so its bindings read the item's points. The
 * series are rebuilt whenever SeriesSource is replaced or, for an observable collection, changes;
 * an item whose template is missing or is not a Series is left out.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.Controls
{
    /// <summary>
    /// Chart whose series are generated from a collection of data items.
    /// </summary>
    public class MultiChart : Chart
    {
        #region Dependency Properties

        public static readonly DependencyProperty SeriesSourceProperty =
            DependencyProperty.Register("SeriesSource", typeof(IEnumerable), typeof(MultiChart),
                                        new PropertyMetadata(null, OnSeriesSourceChanged));

        public static readonly DependencyProperty SeriesTemplateProperty =
            DependencyProperty.Register("SeriesTemplate", typeof(DataTemplate), typeof(MultiChart),
                                        new PropertyMetadata(null, OnSeriesTemplateChanged));

        public static readonly DependencyProperty SeriesTemplateSelectorProperty =
            DependencyProperty.Register("SeriesTemplateSelector", typeof(DataTemplateSelector), typeof(MultiChart),
                                        new PropertyMetadata(null, OnSeriesTemplateChanged));

        /// <summary>
        /// The items to turn into series.
        /// </summary>
        public IEnumerable SeriesSource
        {
            get { return (IEnumerable)GetValue(SeriesSourceProperty); }
            set { SetValue(SeriesSourceProperty, value); }
        }

        /// <summary>
        /// Template used for every item when no selector is set.
        /// </summary>
        public DataTemplate SeriesTemplate
        {
            get { return (DataTemplate)GetValue(SeriesTemplateProperty); }
            set { SetValue(SeriesTemplateProperty, value); }
        }

        /// <summary>
        /// Chooses the template per item; this chart is passed as the container.
        /// </summary>
        public DataTemplateSelector SeriesTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(SeriesTemplateSelectorProperty); }
            set { SetValue(SeriesTemplateSelectorProperty, value); }
        }

        #endregion // Dependency Properties

        #region Property change handlers

        /// <summary>
        /// Moves the collection-change subscription from the old source to the new one, then
        /// rebuilds the series.
        /// </summary>
        private static void OnSeriesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiChart chart = (MultiChart)d;

            INotifyCollectionChanged oldCollection = e.OldValue as INotifyCollectionChanged;
            if (oldCollection != null)
                oldCollection.CollectionChanged -= chart.SeriesSource_CollectionChanged;

            INotifyCollectionChanged newCollection = e.NewValue as INotifyCollectionChanged;
            if (newCollection != null)
                newCollection.CollectionChanged += chart.SeriesSource_CollectionChanged;

            chart.RebuildSeries();
        }

        private static void OnSeriesTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MultiChart)d).RebuildSeries();
        }

        private void SeriesSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RebuildSeries();
        }

        #endregion // Property change handlers

        #region Series creation

        /// <summary>
        /// Replaces all series with one per item of SeriesSource, in the source's order.
        /// </summary>
        private void RebuildSeries()
        {
            try
            {
                Series.Clear();

                if (SeriesSource == null)
                    return;

                foreach (object item in SeriesSource)
                {
                    DataTemplate template = null;
                    if (SeriesTemplateSelector != null)
                        template = SeriesTemplateSelector.SelectTemplate(item, this);
                    if (template == null)
                        template = SeriesTemplate;
                    if (template == null)
                        continue;

                    Series series = template.LoadContent() as Series;
                    if (series == null)
                        continue;

                    series.DataContext = item;
                    Series.Add(series);
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : RebuildSeries()");
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion // Series creation
    }
}
