/*
 * Stand-in for the WPF Toolkit's charting controls (System.Windows.Controls.DataVisualization.Charting),
 * which no package registry here serves. Only the types and members that LorraZo's code and XAML use
 * are here: a Chart holds its series and a title, and each series binds its items and the paths of
 * the values to show. It draws nothing: the renderer is not rebuilt.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace System.Windows.Controls.DataVisualization
{
    /// <summary>The title and legend parts a chart shows.</summary>
    public class Title : ContentControl
    {
    }
}

namespace System.Windows.Controls.DataVisualization.Charting
{
    [ContentProperty("Series")]
    public class Chart : Control
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(Chart));

        public Chart()
        {
            Series = new Collection<Series>();
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Collection<Series> Series { get; private set; }
    }

    public abstract class Series : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(Series));
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(Series));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string IndependentValuePath { get; set; }

        public string DependentValuePath { get; set; }
    }

    public class LineSeries : Series
    {
    }

    public class ColumnSeries : Series
    {
    }
}
