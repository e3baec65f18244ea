// Stand-in for Xamarin.Forms.Xaml: builds a page's element tree from its embedded XAML at run
// time, as InitializeComponent asks (Xaml.targets writes that method at build). What it does not
// model (colours, fonts, sizes, Grid.Row, {OnPlatform}, attached properties) is passed over.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions compilationOptions) { XamlCompilationOptions = compilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public static class Extensions
    {
        // The XAML is embedded under its file name, as XamlFileName.xaml.
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            // The resource is looked up by the calling type's name plus ".xaml", whereas
            // Xamarin.Forms finds a page's XAML through the assembly's XamlResourceIdAttribute.
            using (var stream = callingType.Assembly.GetManifestResourceStream(callingType.Name + ".xaml"))
            {
                var root = XDocument.Load(stream).Root;
                var loader = new Loader(view);
                loader.Fill(view, root);
                ((Element)(object)view).NameScope = loader.Names;
            }
            return view;
        }
    }

    sealed class Loader
    {
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        readonly object root;
        public readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public Loader(object root) { this.root = root; }

        static Type Resolve(XName name)
        {
            var ns = name.NamespaceName;
            var clr = ns == FormsNs ? "Xamarin.Forms" : ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : null;
            var type = clr == null ? null : AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(clr + "." + name.LocalName)).FirstOrDefault(t => t != null);
            // An unresolved element type throws InvalidOperationException here, where
            // Xamarin.Forms throws XamlParseException.
            return type ?? throw new InvalidOperationException($"XAML: type {name} not found");
        }

        object Create(XElement x)
        {
            var type = Resolve(x.Name);
            if (type == typeof(DataTemplate))
                return new DataTemplate(() =>
                {
                    var loader = new Loader(root);
                    var content = loader.Create(x.Elements().Single());
                    ((Element)content).NameScope = loader.Names;
                    return content;
                });
            var args = x.Element(XName.Get("Arguments", XNs))?.Elements().Select(Create).ToArray() ?? new object[0];
            var obj = Activator.CreateInstance(type, args);
            Fill(obj, x);
            return obj;
        }

        public void Fill(object obj, XElement x)
        {
            foreach (var a in x.Attributes())
            {
                if (a.Name == XName.Get("Name", XNs)) Names[a.Value] = obj;
                else if (a.Name.Namespace == XNamespace.None && !a.Name.LocalName.Contains(".")) Set(obj, a.Name.LocalName, a.Value);
            }
            foreach (var c in x.Elements().Where(c => c.Name.NamespaceName != XNs))
            {
                var dot = c.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    var property = obj.GetType().GetProperty(c.Name.LocalName.Substring(dot + 1));
                    foreach (var v in c.Elements()) Put(obj, property, Create(v));
                }
                else
                {
                    var content = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>();
                    Put(obj, obj.GetType().GetProperty(content.Name), Create(c));
                }
            }
        }

        static void Put(object obj, PropertyInfo property, object value)
        {
            if (property.CanWrite) property.SetValue(obj, value);
            else ((IList)property.GetValue(obj)).Add(value);
        }

        void Set(object obj, string name, string value)
        {
            var type = obj.GetType();
            var ev = type.GetEvent(name);
            if (ev != null)
            {
                var handler = root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, handler));
                return;
            }
            // Any markup extension other than {Binding}, such as {StaticResource} or {x:Static},
            // is dropped in this stub, while Xamarin.Forms evaluates it and assigns the result.
            if (value.StartsWith("{"))
            {
                var property = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null);
                if (value.StartsWith("{Binding") && property is BindableProperty bindable)
                    ((BindableObject)obj).SetBinding(bindable, ParseBinding(value));
                return;
            }
            var clr = type.GetProperty(name);
            var converted = clr != null && clr.CanWrite ? Convert(value, clr.PropertyType) : null;
            // A missing property or a value that cannot be converted, such as an undefined enum
            // name, is silently skipped here, while Xamarin.Forms reports it as a
            // XamlParseException.
            if (converted != null) clr.SetValue(obj, converted);
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return value;
            if (type.IsEnum) return Enum.IsDefined(type, value) ? Enum.Parse(type, value) : null;
            if (type.IsPrimitive)
            {
                try { return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture); }
                catch (FormatException) { return null; }
            }
            return type.GetField(value, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
        }

        // {Binding Path, Mode=TwoWay, StringFormat='{0:dd/MM/yyyy}'}
        static Binding ParseBinding(string value)
        {
            var binding = new Binding();
            var body = value.Substring(1, value.Length - 2).Trim().Substring("Binding".Length);
            foreach (Match part in Regex.Matches(body, @"(?:'[^']*'|[^,])+"))
            {
                var text = part.Value.Trim();
                if (text.Length == 0) continue;
                var eq = text.IndexOf('=');
                var key = eq > 0 && !text.Substring(0, eq).Contains("'") ? text.Substring(0, eq).Trim() : "Path";
                var val = (key == "Path" && eq <= 0 ? text : text.Substring(eq + 1)).Trim().Trim('\'');
                if (key == "Path") binding.Path = val;
                else if (key == "Mode") binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), val);
                else if (key == "StringFormat") binding.StringFormat = val;
            }
            return binding;
        }
    }
}
