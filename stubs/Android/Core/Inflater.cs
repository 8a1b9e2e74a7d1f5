// Stand-in dell'host Android (non è Android): LayoutInflater legge i layout XML dell'app
// (<BaseDirectory>/PelvoVo/Resources/layout/<Nome>.xml) e crea le view, come fa Android.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    internal static class Inflater
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly XName AId = XName.Get("id", AndroidNs);

        // I layout di sistema (android.R.layout) usati dagli ArrayAdapter
        static readonly Dictionary<int, string> Framework = new Dictionary<int, string>
        {
            [Android.Resource.Layout.SimpleListItem1] = "<TextView android:id='@android:id/text1' android:layout_width='match_parent' android:layout_height='wrap_content'/>",
            [Android.Resource.Layout.SimpleSpinnerItem] = "<TextView android:id='@android:id/text1' android:layout_width='match_parent' android:layout_height='wrap_content'/>",
        };

        internal static readonly Dictionary<string, int> FrameworkIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["text1"] = Android.Resource.Id.Text1, ["tabcontent"] = Android.Resource.Id.TabContent,
            ["tabhost"] = Android.Resource.Id.TabHost, ["tabs"] = Android.Resource.Id.Tabs,
        };

        static XElement Load(int resource, out string name)
        {
            if (Framework.TryGetValue(resource, out var xml))
            {
                name = "android:layout/" + resource;
                return XElement.Parse(xml.Replace("<TextView ", "<TextView xmlns:android='" + AndroidNs + "' "), LoadOptions.SetLineInfo);
            }
            name = Host.ResourceName("Layout", resource)
                ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " (non è un layout)");
            return LoadByName(name);
        }

        static XElement LoadByName(string name)
        {
            string path = Host.LayoutFile(name)
                ?? throw new Resources.NotFoundException("Layout '" + name + "' non trovato in " + System.IO.Path.Combine(Host.ResourceDir, "layout"));
            try { return XDocument.Load(path, LoadOptions.SetLineInfo).Root; }
            catch (XmlException e) { throw new InflateException("Binary XML file " + name + ": " + e.Message, e); }
        }

        public static View Inflate(Context ctx, int resource, ViewGroup root, bool attachToRoot)
        {
            var el = Load(resource, out string name);
            return Inflate(ctx, el, name, root, attachToRoot);
        }

        static View Inflate(Context ctx, XElement el, string layoutName, ViewGroup root, bool attachToRoot)
        {
            if (el.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(ctx, root, el, layoutName);
                return root;
            }
            var view = Create(ctx, el, layoutName);
            ViewGroup.LayoutParams lp = null;
            if (root != null)
            {
                lp = Params(root, el);
                if (!attachToRoot) view.LayoutParameters = lp;
            }
            InflateChildren(ctx, view, el, layoutName);
            view.FinishInflate();
            if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
            return view;
        }

        static void InflateChildren(Context ctx, View parent, XElement el, string layoutName)
        {
            foreach (var child in el.Elements())
            {
                string tag = child.Name.LocalName;
                if (tag == "requestFocus") { parent.RequestFocus(); continue; }
                var group = parent as ViewGroup ?? throw Error(child, layoutName, parent.GetType().Name + " non è un ViewGroup e non può avere figli");
                if (tag == "include") { Include(ctx, group, child, layoutName); continue; }
                if (tag == "merge") throw Error(child, layoutName, "<merge /> must be the root element");
                // Android's LayoutInflater instantiates the fragment named by a <fragment> tag,
                // but here any such tag stops inflation with an InflateException.
                if (tag == "fragment") throw Error(child, layoutName, "<fragment> nel layout non è gestito dal stand-in");
                var view = Create(ctx, child, layoutName);
                var lp = Params(group, child);
                InflateChildren(ctx, view, child, layoutName);
                view.FinishInflate();
                group.AddView(view, lp);
            }
        }

        static void Include(Context ctx, ViewGroup parent, XElement inc, string layoutName)
        {
            string layout = (string)inc.Attribute("layout") ?? throw Error(inc, layoutName, "You must specify a layout in the include tag: <include layout=\"@layout/layoutID\" />");
            string incName = layout.Substring(layout.IndexOf('/') + 1);
            var el = LoadByName(incName);
            if (el.Name.LocalName == "merge") { InflateChildren(ctx, parent, el, incName); return; }
            var view = Create(ctx, el, incName);
            // layout_width/height dell'include, se ci sono, prevalgono
            var lp = inc.Attribute(XName.Get("layout_width", AndroidNs)) != null ? Params(parent, inc) : Params(parent, el);
            InflateChildren(ctx, view, el, incName);
            var id = (string)inc.Attribute(AId);
            if (id != null) view.Id = ResolveId(id);
            var vis = (string)inc.Attribute(XName.Get("visibility", AndroidNs));
            if (vis != null) view.Visibility = Visibility(vis);
            view.FinishInflate();
            parent.AddView(view, lp);
        }

        static InflateException Error(XElement el, string layout, string msg, Exception inner = null)
        {
            int line = ((IXmlLineInfo)el).HasLineInfo() ? ((IXmlLineInfo)el).LineNumber : 0;
            return new InflateException("Binary XML file " + layout + " line #" + line + ": " + msg, inner);
        }

        static ViewGroup.LayoutParams Params(ViewGroup parent, XElement el)
            => parent.GenerateLayoutParams(Dimension(A(el, "layout_width")), Dimension(A(el, "layout_height")));

        static string A(XElement el, string name) => (string)el.Attribute(XName.Get(name, AndroidNs));

        static int Dimension(string v)
        {
            // A missing or empty size gives wrap_content, whereas Android throws because
            // layout_width and layout_height are required.
            if (string.IsNullOrEmpty(v)) return ViewGroup.LayoutParams.WrapContent;
            if (v == "match_parent" || v == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            if (v == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            // Only the leading number is kept and the unit is dropped: '16dp' and '16sp' both give
            // 16, with no density scaling as on Android, and a reference such as '@dimen/x' gives
            // 0 instead of the resource value.
            string num = new string(v.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)Math.Round(d) : 0;
        }

        static ViewStates Visibility(string v) => v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        internal static int ResolveId(string v)
        {
            // @+id/nome, @id/nome, @android:id/nome
            if (v.StartsWith("@android:id/")) return FrameworkIds.TryGetValue(v.Substring(12), out var f) ? f : Host.IdFor("android:" + v.Substring(12));
            return Host.IdFor(v.Substring(v.IndexOf('/') + 1));
        }

        static string ResolveText(Context ctx, string v)
        {
            if (v.StartsWith("@string/")) return ctx.Resources.StringByName(v.Substring(8));
            // System strings are not looked up: ok and cancel get fixed texts, and any other name
            // comes back as the bare name, whereas Android returns the localized system string.
            if (v.StartsWith("@android:string/")) return v.Substring(16) == "ok" ? "OK" : v.Substring(16) == "cancel" ? "Annulla" : v.Substring(16);
            return v.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@");
        }

        static View Create(Context ctx, XElement el, string layoutName)
        {
            string tag = el.Name.LocalName == "view" ? (string)el.Attribute("class") : el.Name.LocalName;
            var type = ViewType(tag) ?? throw Error(el, layoutName, "Error inflating class " + tag);
            var attrs = new AttributeSet();
            View v;
            try
            {
                var c2 = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
                v = c2 != null ? (View)c2.Invoke(new object[] { ctx, attrs })
                    : (View)(type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null)
                        ?? throw Error(el, layoutName, "Error inflating class " + tag + ": manca il costruttore (Context, IAttributeSet)")).Invoke(new object[] { ctx });
            }
            catch (TargetInvocationException e) { throw Error(el, layoutName, "Error inflating class " + tag + ": " + e.InnerException.Message, e.InnerException); }
            Apply(ctx, v, el);
            return v;
        }

        /// <summary>
        /// Only the attributes in this switch take effect; all others (padding, margins, textSize,
        /// background, gravity and so on) are ignored, whereas Android hands every attribute to the
        /// view.
        /// </summary>
        static void Apply(Context ctx, View v, XElement el)
        {
            foreach (var a in el.Attributes().Where(x => x.Name.NamespaceName == AndroidNs))
            {
                string val = a.Value;
                switch (a.Name.LocalName)
                {
                    case "id": v.Id = ResolveId(val); break;
                    case "visibility": v.Visibility = Visibility(val); break;
                    case "enabled": v.Enabled = val != "false"; break;
                    case "clickable": v.Clickable = val == "true"; break;
                    case "text": if (v is TextView t) t.Text = ResolveText(ctx, val); break;
                    case "hint": if (v is TextView h) h.Hint = ResolveText(ctx, val); break;
                    case "textOn": if (v is ToggleButton on) on.TextOn = ResolveText(ctx, val); break;
                    case "textOff": if (v is ToggleButton off) off.TextOff = ResolveText(ctx, val); break;
                    case "checked": if (v is CompoundButton cb) cb.Checked = val == "true"; break;
                    case "src":
                        if (v is ImageView iv && val.StartsWith("@")) iv.SetImageResource(Host.ResourceId(val.StartsWith("@mipmap/") ? "Mipmap" : "Drawable", val.Substring(val.IndexOf('/') + 1)));
                        break;
                    case "orientation": if (v is LinearLayout ll) ll.Orientation = val == "vertical" ? Orientation.Vertical : Orientation.Horizontal; break;
                }
            }
        }

        // --- dal nome del tag alla classe ---

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static int indexedAssemblies;
        static readonly string[] Plain = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        // pacchetti Java -> namespace .NET dei binding
        static readonly string[][] Packages = { new[] { "com.github.clans.fab.", "Clans.Fab." }, new[] { "android.support.v7.widget.", "AndroidX.AppCompat.Widget." } };

        static Type ViewType(string tag)
        {
            if (!tag.Contains('.'))
            {
                foreach (var ns in Plain)
                {
                    var t = typeof(View).Assembly.GetType(ns + tag);
                    if (t != null && typeof(View).IsAssignableFrom(t)) return t;
                }
                return null;
            }
            foreach (var p in Packages)
                if (tag.StartsWith(p[0], StringComparison.OrdinalIgnoreCase)) tag = p[1] + tag.Substring(p[0].Length);
            lock (types)
            {
                var asms = AppDomain.CurrentDomain.GetAssemblies();
                if (!types.ContainsKey(tag) && asms.Length != indexedAssemblies)
                {
                    indexedAssemblies = asms.Length;
                    foreach (var asm in asms.Where(x => !x.IsDynamic && !x.GlobalAssemblyCache))
                        foreach (var t in Host.TypesOf(asm))
                            if (t.FullName != null && typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
                                types[t.FullName.Replace('+', '.')] = t;
                }
                return types.TryGetValue(tag, out var found) ? found : null;
            }
        }

        /// <summary>Gli attributi dell'elemento XML per un costruttore (Context, IAttributeSet): nessuno li legge.</summary>
        sealed class AttributeSet : Java.Lang.Object, IAttributeSet { }
    }
}
