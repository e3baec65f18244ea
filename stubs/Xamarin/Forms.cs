// Stand-in for Xamarin.Forms: the UI framework with no renderer. Only the members that EllaBex
// and its XAML use, plus what the host (the example, a test) calls to play the phone: showing a
// page (SendAppearing), answering alerts (Page.AlertHandler), pressing, tapping and picking.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType,
            object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay)
        {
            if (defaultValue == null && returnType.IsValueType) defaultValue = Activator.CreateInstance(returnType);
            return new BindableProperty { PropertyName = propertyName, ReturnType = returnType, DefaultValue = defaultValue, DefaultBindingMode = defaultBindingMode };
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, Binding> bindings = new Dictionary<BindableProperty, Binding>();
        object bindingContext;
        bool contextSet;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get { return bindingContext; }
            // Setting it raises no PropertyChanged here, unlike Xamarin.Forms, where
            // BindingContext is itself a bindable property; setting the same object again still
            // re-attaches every binding.
            set { contextSet = true; ApplyContext(value); }
        }

        internal void InheritContext(object context)
        {
            if (!contextSet) ApplyContext(context);
        }

        void ApplyContext(object context)
        {
            bindingContext = context;
            foreach (var b in bindings) b.Value.Attach(this, b.Key, context);
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() { }

        public object GetValue(BindableProperty property)
        {
            return values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            SetValueCore(property, value, false);
        }

        internal void SetValueCore(BindableProperty property, object value, bool fromBinding)
        {
            if (Equals(GetValue(property), value)) return;
            values[property] = value;
            OnPropertyChanged(property.PropertyName);
            if (!fromBinding && bindings.TryGetValue(property, out var binding)) binding.WriteBack(value);
        }

        public void SetBinding(BindableProperty property, Binding binding)
        {
            bindings[property] = binding;
            binding.Attach(this, property, bindingContext);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public sealed class Binding
    {
        readonly List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
        BindableObject target;
        BindableProperty property;
        object context;

        public Binding(string path = ".", BindingMode mode = BindingMode.Default, string stringFormat = null)
        {
            Path = path;
            Mode = mode;
            StringFormat = stringFormat;
        }

        public string Path { get; set; }
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }

        BindingMode EffectiveMode => Mode == BindingMode.Default ? property.DefaultBindingMode : Mode;

        internal void Attach(BindableObject target, BindableProperty property, object context)
        {
            this.target = target;
            this.property = property;
            this.context = context;
            Update(null, null);
        }

        // Walks the path from the context, watching each object on it, and sets the target.
        void Update(object sender, PropertyChangedEventArgs e)
        {
            foreach (var w in watched) w.PropertyChanged -= Update;
            watched.Clear();
            if (EffectiveMode == BindingMode.OneWayToSource) return;
            object value = context;
            foreach (var part in Parts)
            {
                if (value == null) break;
                if (value is INotifyPropertyChanged n && EffectiveMode != BindingMode.OneTime)
                {
                    n.PropertyChanged += Update;
                    watched.Add(n);
                }
                // Each path part is looked up only as a public property by reflection, so indexer
                // paths such as Items[0], which Xamarin.Forms supports, give null here, and a
                // missing name yields the target's default.
                value = value.GetType().GetProperty(part)?.GetValue(value);
            }
            target.SetValueCore(property, ToTarget(value), true);
        }

        string[] Parts => Path == "." ? new string[0] : Path.Split('.');

        object ToTarget(object value)
        {
            if (value == null) return property.DefaultValue;
            if (StringFormat != null) value = string.Format(CultureInfo.CurrentCulture, StringFormat, value);
            if (property.ReturnType == typeof(string)) return value.ToString();
            if (property.ReturnType.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, property.ReturnType, CultureInfo.CurrentCulture);
        }

        internal void WriteBack(object value)
        {
            var mode = EffectiveMode;
            if ((mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) || Parts.Length == 0) return;
            object source = context;
            foreach (var part in Parts.Take(Parts.Length - 1)) source = source?.GetType().GetProperty(part)?.GetValue(source);
            source?.GetType().GetProperty(Parts.Last())?.SetValue(source, value);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class Element : BindableObject
    {
        internal Dictionary<string, object> NameScope;

        public Element Parent { get; internal set; }

        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        public IEnumerable<Element> Descendants()
        {
            foreach (var child in LogicalChildren.Where(c => c != null))
            {
                yield return child;
                foreach (var d in child.Descendants()) yield return d;
            }
        }

        public T FindByName<T>(string name) where T : class
        {
            for (var e = this; e != null; e = e.Parent)
                if (e.NameScope != null && e.NameScope.TryGetValue(name, out var found)) return found as T;
            return null;
        }

        internal void Adopt(Element child)
        {
            if (child == null) return;
            child.Parent = this;
            child.InheritContext(BindingContext);
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildren.Where(c => c != null)) child.InheritContext(BindingContext);
        }
    }

    public class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;
        internal ElementCollection(Element owner) { this.owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }
    }

    public struct Color
    {
        readonly string hex;
        Color(string hex) { this.hex = hex; }
        public static readonly Color White = FromHex("#FFFFFF");
        /// <summary>
        /// The color is kept only as its upper-cased text, with no check of the string and no
        /// parsing into red, green, blue and alpha as Xamarin.Forms does.
        /// </summary>
        public static Color FromHex(string hex) => new Color(hex.ToUpperInvariant());
    }

    public struct LayoutOptions
    {
        /// <summary>
        /// Every LayoutOptions value here is the same empty struct, whereas the real FillAndExpand
        /// carries Fill alignment with expansion; layout options have no effect in this stub.
        /// </summary>
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions();
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    }

    public class View : VisualElement
    {
        public View() { GestureRecognizers = new ElementCollection<GestureRecognizer>(this); }
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }
        public IList<GestureRecognizer> GestureRecognizers { get; }
        public override IEnumerable<Element> LogicalChildren => GestureRecognizers;
    }

    public class GestureRecognizer : Element { }

    public class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public event EventHandler Tapped;

        // What a finger on the view does.
        public void SendTapped(View sender)
        {
            Tapped?.Invoke(sender, EventArgs.Empty);
            // The command always gets null as its parameter, since this stub has no
            // CommandParameter property, unlike the real TapGestureRecognizer.
            Command.Run();
        }
    }

    [ContentProperty("Content")]
    public class ContentView : View
    {
        View content;
        public View Content { get => content; set { content = value; Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Append(Content);
    }

    public class ScrollView : ContentView { }
    public class Frame : ContentView { }

    [ContentProperty("Children")]
    public class Layout : View
    {
        public Layout() { Children = new ElementCollection<View>(this); }
        public IList<View> Children { get; }
        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Children);
    }

    public class StackLayout : Layout { }

    public class Grid : Layout
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class RowDefinition { }
    public class ColumnDefinition { }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FormattedString FormattedText { get; set; }
    }

    [ContentProperty("Spans")]
    public class FormattedString
    {
        public List<Span> Spans { get; } = new List<Span>();
        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
    }

    public class Span
    {
        public string Text { get; set; }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public event EventHandler Clicked;

        // What a finger pressing the button does.
        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            Command.Run();
        }
    }

    /// <summary>
    /// Derives from Button here, so it shares Text, Command and SendClicked, while the real
    /// ImageButton derives from View and takes an ImageSource rather than a string.
    /// </summary>
    public class ImageButton : Button
    {
        public string Source { get; set; }
    }

    public class Entry : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Entry), null, BindingMode.TwoWay);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get; set; }
    }

    public class Picker : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay);
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public string Title { get; set; }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator));
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
    }

    public class WebNavigatingEventArgs : EventArgs
    {
        public WebNavigatingEventArgs(string url) { Url = url; }
        public string Url { get; }
    }

    public class WebNavigatedEventArgs : EventArgs
    {
        public WebNavigatedEventArgs(string url) { Url = url; }
        public string Url { get; }
    }

    public class WebView : View
    {
        string source;
        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        // Loading a page: Navigating, then Navigated once it has loaded.
        public string Source
        {
            get => source;
            set
            {
                source = value;
                // Both events fire synchronously inside the setter with nothing loaded, and the
                // arguments carry no Cancel flag or Result, so a handler cannot stop the
                // navigation as it can in Xamarin.Forms.
                Navigating?.Invoke(this, new WebNavigatingEventArgs(value));
                Navigated?.Invoke(this, new WebNavigatedEventArgs(value));
            }
        }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }
        public object SelectedItem { get; }
    }

    public class DataTemplate
    {
        readonly Func<object> create;
        public DataTemplate(Func<object> create) { this.create = create; }
        public object CreateContent() => create();
    }

    public class Cell : Element { }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View view;
        public View View { get => view; set { view = value; Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => new[] { View };
    }

    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView));
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get; set; }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public bool IsPullToRefreshEnabled { get; set; }

        // Picking an item, as a finger or the code does.
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set
            {
                if (Equals(SelectedItem, value)) return;
                SetValue(SelectedItemProperty, value);
                // ItemSelected fires only through this setter; a selection that arrives through a
                // binding goes via SetValueCore and raises no event here, whereas Xamarin.Forms
                // raises it from the property's change callback.
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        // A cell for each item, as the list shows them.
        public IEnumerable<Cell> Cells()
        {
            foreach (var item in ItemsSource ?? Enumerable.Empty<object>())
            {
                // Cells are built anew on every enumeration and a null ItemTemplate throws here,
                // whereas Xamarin.Forms reuses its templated cells and falls back to a TextCell
                // showing each item's ToString.
                var cell = (Cell)ItemTemplate.CreateContent();
                Adopt(cell);
                cell.BindingContext = item;
                yield return cell;
            }
        }

        // What pulling the list down does.
        public void SendRefreshing()
        {
            IsRefreshing = true;
            RefreshCommand.Run();
        }
    }

    public class ToolbarItem : Element
    {
        public string Text { get; set; }
        public ICommand Command { get; set; }
        public event EventHandler Clicked;

        // What a finger pressing the item does.
        public void Activate()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            Command.Run();
        }
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));

        // Answers DisplayAlert as the person at the phone would: title, message, accept, cancel.
        public static Func<string, string, string, string, bool> AlertHandler;

        public Page()
        {
            ToolbarItems = new ElementCollection<ToolbarItem>(this);
            Navigation = new NavigationProxy(this);
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        /// <summary>
        /// A plain property here, so it cannot be bound and raises no PropertyChanged, unlike the
        /// bindable Page.IsBusy of Xamarin.Forms.
        /// </summary>
        public bool IsBusy { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; }
        public INavigation Navigation { get; }
        internal bool IsShown { get; private set; }
        internal virtual Page ShownChild => null;
        public override IEnumerable<Element> LogicalChildren => ToolbarItems;

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var handler = AlertHandler;
            if (handler != null) return Task.FromResult(handler(title, message, accept, cancel));
            // With no handler the alert is only printed and answered false at once, as though
            // cancel were pressed; Xamarin.Forms completes the task only when the user taps a
            // button.
            Console.WriteLine($"[alert] {title} {message} [{accept}] [{cancel}]");
            return Task.FromResult(false);
        }

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        // The platform shows the page, or covers or leaves it.
        public void SendAppearing()
        {
            if (IsShown) return;
            IsShown = true;
            OnAppearing();
            ShownChild?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!IsShown) return;
            IsShown = false;
            ShownChild?.SendDisappearing();
            OnDisappearing();
        }

        sealed class NavigationProxy : INavigation
        {
            readonly Page page;
            public NavigationProxy(Page page) { this.page = page; }

            NavigationPage Stack()
            {
                for (var e = (Element)page; e != null; e = e.Parent)
                    if (e is NavigationPage n) return n;
                throw new InvalidOperationException("PushAsync is not supported globally, please use a NavigationPage.");
            }

            public Task PushAsync(Page p) => Stack().PushAsync(p);
            public Task<Page> PopAsync() => Stack().PopAsync();
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;
        public View Content { get => content; set { content = value; Adopt(value); } }
        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Append(Content);
    }

    public class NavigationPage : Page
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage(Page root) { Push(root); }

        public Color BarTextColor { get; set; }
        public Page RootPage => stack[0];
        public Page CurrentPage => stack.Last();
        internal override Page ShownChild => CurrentPage;
        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(stack);

        /// <summary>
        /// Does nothing here; Xamarin.Forms stores the value as an attached property that hides the
        /// navigation bar for that page.
        /// </summary>
        public static void SetHasNavigationBar(BindableObject page, bool value) { }

        void Push(Page page)
        {
            stack.Add(page);
            Adopt(page);
        }

        public Task PushAsync(Page page)
        {
            if (IsShown) CurrentPage.SendDisappearing();
            Push(page);
            if (IsShown) page.SendAppearing();
            // The task is already complete, with no animation, while Xamarin.Forms completes it
            // once the platform has shown the page.
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var page = CurrentPage;
            if (stack.Count == 1) return Task.FromResult<Page>(null);
            page.SendDisappearing();
            stack.Remove(page);
            if (IsShown) CurrentPage.SendAppearing();
            return Task.FromResult(page);
        }
    }

    [ContentProperty("Children")]
    public class TabbedPage : Page
    {
        Page currentPage;

        public TabbedPage() { Children = new ElementCollection<Page>(this); }

        public IList<Page> Children { get; }
        public Color BarTextColor { get; set; }
        internal override Page ShownChild => CurrentPage;
        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Children);

        // Choosing a tab.
        public Page CurrentPage
        {
            get => currentPage ?? Children.FirstOrDefault();
            set
            {
                if (IsShown) CurrentPage?.SendDisappearing();
                // Choosing a tab raises no CurrentPageChanged or PropertyChanged here, unlike
                // Xamarin.Forms.
                currentPage = value;
                if (IsShown) value.SendAppearing();
            }
        }
    }

    public class Application
    {
        public Application() { Current = this; }
        public static Application Current { get; set; }
        public Page MainPage { get; set; }
    }

    public sealed class Command : ICommand
    {
        readonly Action<object> execute;

        public Command(Action execute) : this(_ => execute()) { }
        public Command(Action<object> execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    static class CommandExtensions
    {
        // What a view does with its command when the finger acts on it.
        internal static void Run(this ICommand command)
        {
            if (command?.CanExecute(null) == true) command.Execute(null);
        }
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber, Source;
            public string Key;
            public Action<object, object> Callback;
        }

        /// <summary>
        /// Subscribers are held by strong references here, so they stay until unsubscribed, whereas
        /// Xamarin.Forms holds them weakly and drops collected ones.
        /// </summary>
        static readonly List<Subscription> subscriptions = new List<Subscription>();

        static string Key(string message, Type sender, Type args) => message + "|" + sender.FullName + "|" + args?.FullName;

        static void Add(object subscriber, string key, object source, Action<object, object> callback)
        {
            lock (subscriptions) subscriptions.Add(new Subscription { Subscriber = subscriber, Key = key, Source = source, Callback = callback });
        }

        static void Remove(object subscriber, string key)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => s.Subscriber == subscriber && s.Key == key);
        }

        static void Raise(string key, object sender, object args)
        {
            Subscription[] found;
            lock (subscriptions) found = subscriptions.Where(s => s.Key == key && (s.Source == null || s.Source == sender)).ToArray();
            foreach (var s in found) s.Callback(sender, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
            => Raise(Key(message, typeof(TSender), null), sender, null);

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Raise(Key(message, typeof(TSender), typeof(TArgs)), sender, args);

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Add(subscriber, Key(message, typeof(TSender), null), source, (s, a) => callback((TSender)s));

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Add(subscriber, Key(message, typeof(TSender), typeof(TArgs)), source, (s, a) => callback((TSender)s, (TArgs)a));

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Remove(subscriber, Key(message, typeof(TSender), null));

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Remove(subscriber, Key(message, typeof(TSender), typeof(TArgs)));
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor) { Implementor = implementor; }
        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        // Finds the class registered with [assembly: Dependency(typeof(...))] that implements T.
        public static T Get<T>() where T : class
        {
            lock (instances)
            {
                if (!instances.TryGetValue(typeof(T), out var instance))
                {
                    var type = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                        .Select(d => d.Implementor)
                        .FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                    instance = type == null ? null : Activator.CreateInstance(type);
                    instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }
    }

    public static class Device
    {
        // No UI thread here: the action runs at once.
        public static void BeginInvokeOnMainThread(Action action) => action();
    }
}

namespace Xamarin.Forms.Internals
{
    public static class Log
    {
        public static void Warning(string category, string message) => Console.WriteLine($"[{category}] {message}");
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class Android { }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum ToolbarPlacement { Default, Top, Bottom }
}
