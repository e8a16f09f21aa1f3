/*
 * Mono has no WPF: PresentationFramework and PresentationCore are missing, so the view models of
 * LorraZo.Main and the Business code that name System.Windows.Application cannot even be loaded
 * there. For the tests, stand-in assemblies holding only what those view models touch are compiled
 * and handed to the runtime when it asks for them: an Application whose Current has Properties
 * (without UI_DISPATCHER in them the code's dispatcher branches are skipped) and the two methods
 * App overrides, a bare Window, a CollectionViewSource whose default view filters, sorts and keeps a
 * current item over the source list, a CommandManager and a bare BitmapImage (the tiles' icon type;
 * no icon file exists here, so none is decoded). On Windows the real assemblies load and this resolver is never asked.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
using Xunit;

namespace LorraZo.Tests
{
    internal static class WpfStandIn
    {
        private const string Framework = @"
using System; using System.Collections; using System.Collections.Generic; using System.Collections.ObjectModel;
using System.Collections.Specialized; using System.ComponentModel; using System.Globalization; using System.Linq;
namespace System.Windows {
    public class Application {
        static readonly Application current = new Application();
        static readonly IDictionary properties = new Hashtable();   // one program: App's and Current's
        public static Application Current { get { return current; } }
        public IDictionary Properties { get { return properties; } }
        protected virtual void OnStartup(StartupEventArgs e) { }   // what App overrides, so App loads
        protected virtual void OnExit(ExitEventArgs e) { }
    }
    public class StartupEventArgs : EventArgs { }
    public class ExitEventArgs : EventArgs { }
    public class Window { }
}
namespace System.Windows.Data {
    public class CollectionViewSource {
        public static ICollectionView GetDefaultView(object source) { return new View((IEnumerable)source); }
    }
    class View : ICollectionView {
        readonly IEnumerable source; readonly SortDescriptionCollection sorts = new SortDescriptionCollection();
        Predicate<object> filter; object current; int position = -1;
        public View(IEnumerable source) {
            this.source = source;
            INotifyCollectionChanged notify = source as INotifyCollectionChanged;
            if (notify != null) notify.CollectionChanged += (s, e) => { if (CollectionChanged != null) CollectionChanged(this, e); };
        }
        List<object> Items() {
            IEnumerable<object> items = source.Cast<object>().Where(i => filter == null || filter(i));
            foreach (SortDescription sort in sorts.Reverse()) {
                SortDescription by = sort;
                Func<object, object> key = i => i.GetType().GetProperty(by.PropertyName).GetValue(i, null);
                items = by.Direction == ListSortDirection.Ascending ? items.OrderBy(key, Comparer<object>.Default).ToList() : items.OrderByDescending(key, Comparer<object>.Default).ToList();
            }
            return items.ToList();
        }
        public bool MoveCurrentToPosition(int index) {
            List<object> items = Items();
            if (CurrentChanging != null) CurrentChanging(this, new CurrentChangingEventArgs(false));
            position = index >= 0 && index < items.Count ? index : -1;
            current = position >= 0 ? items[position] : null;
            if (CurrentChanged != null) CurrentChanged(this, EventArgs.Empty);
            return current != null;
        }
        public bool MoveCurrentTo(object item) { return MoveCurrentToPosition(Items().FindIndex(i => ReferenceEquals(i, item))); }
        public bool MoveCurrentToFirst() { return MoveCurrentToPosition(0); }
        public bool MoveCurrentToLast() { return MoveCurrentToPosition(Items().Count - 1); }
        public bool MoveCurrentToNext() { return MoveCurrentToPosition(position + 1); }
        public bool MoveCurrentToPrevious() { return MoveCurrentToPosition(position - 1); }
        public bool Contains(object item) { return Items().Any(i => ReferenceEquals(i, item)); }
        public void Refresh() { }
        public IDisposable DeferRefresh() { return null; }
        public IEnumerator GetEnumerator() { return Items().GetEnumerator(); }
        public Predicate<object> Filter { get { return filter; } set { filter = value; } }
        public SortDescriptionCollection SortDescriptions { get { return sorts; } }
        public IEnumerable SourceCollection { get { return source; } }
        public object CurrentItem { get { return current; } }
        public int CurrentPosition { get { return position; } }
        public bool IsEmpty { get { return Items().Count == 0; } }
        public bool IsCurrentAfterLast { get { return false; } }
        public bool IsCurrentBeforeFirst { get { return position < 0; } }
        public bool CanFilter { get { return true; } }
        public bool CanSort { get { return true; } }
        public bool CanGroup { get { return false; } }
        public CultureInfo Culture { get; set; }
        public ObservableCollection<GroupDescription> GroupDescriptions { get { return null; } }
        public ReadOnlyObservableCollection<object> Groups { get { return null; } }
        public event EventHandler CurrentChanged;
        public event CurrentChangingEventHandler CurrentChanging;
        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}";

        private const string Core = @"
namespace System.Windows.Input {
    public static class CommandManager {
        public static event System.EventHandler RequerySuggested { add { } remove { } }
        public static void InvalidateRequerySuggested() { }
    }
}
namespace System.Windows.Media.Imaging {
    public enum BitmapCacheOption { Default, OnDemand, OnLoad, None }
    public enum BitmapCreateOptions { None, PreservePixelFormat, DelayCreation, IgnoreColorProfile, IgnoreImageCache }
    public class BitmapImage {
        public BitmapCacheOption CacheOption { get; set; }
        public BitmapCreateOptions CreateOptions { get; set; }
        public System.IO.Stream StreamSource { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
        public void Freeze() { }
    }
}";

        private static readonly Dictionary<string, string> sources = new Dictionary<string, string>
        {
            { "PresentationFramework", Framework },
            { "PresentationCore", Core },
        };

        private static readonly object gate = new object();
        private static Dictionary<string, Assembly> standIns;

        /// <summary>
        /// Compiles both stand-ins at once: compiling inside the resolve event, while the runtime
        /// loads a type, deadlocks Mono on the compiler's process output.
        /// </summary>
        public static void Install()
        {
            lock (gate)
            {
                if (standIns != null) return;
                standIns = sources.ToDictionary(source => source.Key, source => Build(source.Key, source.Value));
                AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                    standIns.TryGetValue(new AssemblyName(args.Name).Name, out Assembly standIn) ? standIn : null;
            }
        }

        private static Assembly Build(string name, string source)
        {
            string file = Path.Combine(Path.GetTempPath(), "lorrazo-wpf-" + Guid.NewGuid().ToString("N"), name + ".dll");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { "System.dll", "System.Core.dll", "WindowsBase.dll" }, file), source);
            Assert.False(results.Errors.HasErrors, name + " stand-in does not compile: " + string.Join("; ", results.Errors.Cast<CompilerError>()));
            return Assembly.LoadFrom(file);
        }
    }
}
