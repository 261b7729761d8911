// Stand-in for the Android resource system: reads the app's Resources/ folder and manifest from the build output,
// and maps the ids of the app's Resource class back to their names by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Views;
using Android.Widget;

namespace Android.Driver
{
    public class Res
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly string folder;
        readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public string PackageName { get; private set; }
        public int VersionCode { get; private set; }
        public string VersionName { get; private set; }

        public Res(Assembly app)
        {
            folder = Path.GetDirectoryName(new Uri(app.CodeBase).LocalPath); // the build output, also when the assembly is shadow-copied
            var resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            foreach (var kind in resource.GetNestedTypes())
            {
                var map = new Dictionary<int, string>();
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    map[(int)field.GetValue(null)] = field.Name;
                    if (kind.Name == "Id") ids[field.Name] = (int)field.GetValue(null);
                }
                names[kind.Name] = map;
            }
            foreach (var s in XDocument.Load(Path.Combine(folder, "Resources", "values", "strings.xml")).Root.Elements("string"))
                strings[(string)s.Attribute("name")] = s.Value.Trim('"').Replace("\\'", "'").Replace("\\n", "\n");
            var manifest = XDocument.Load(Path.Combine(folder, "Properties", "AndroidManifest.xml")).Root;
            PackageName = (string)manifest.Attribute("package");
            VersionCode = int.Parse((string)manifest.Attribute(android + "versionCode"));
            VersionName = (string)manifest.Attribute(android + "versionName");
        }

        public string Name(string kind, int id)
        {
            Dictionary<int, string> map;
            string name;
            return names.TryGetValue(kind, out map) && map.TryGetValue(id, out name) ? name : null;
        }

        public string IdName(int id)
        {
            if (id == Android.Resource.Id.Text1) return "text1";
            return Name("Id", id) ?? "";
        }

        public string GetString(int id)
        {
            string name = Name("String", id);
            if (name == null) throw new Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return strings[name];
        }

        /// <summary>Resolves "@string/x" to its text; any other value is literal.</summary>
        public string Text(string value)
        {
            // Only @string/ references are resolved; any other @ reference stays as literal text,
            // unlike Android.
            if (value != null && value.StartsWith("@string/")) return strings[value.Substring(8)];
            return value;
        }

        int IdOf(string value)
        {
            if (value == null) return 0;
            string name = value.Substring(value.IndexOf('/') + 1);
            int id;
            return ids.TryGetValue(name, out id) ? id : 0;
        }

        /// <summary>Builds the view tree of a layout, the element name picking the view class.</summary>
        public View Inflate(int layout, Content.Context context)
        {
            // All three framework list rows inflate to one bare CheckedTextView with id Text1,
            // where Android builds a distinct layout for each.
            if (layout == Android.Resource.Layout.SimpleListItem1 || layout == Android.Resource.Layout.SimpleListItemSingleChoice
                || layout == Android.Resource.Layout.SimpleListItemMultipleChoice)
                return new CheckedTextView(context) { Id = Android.Resource.Id.Text1 };
            string name = Name("Layout", layout);
            if (name == null) throw new Content.Res.Resources.NotFoundException("Layout resource ID #0x" + layout.ToString("x"));
            return Build(XDocument.Load(Path.Combine(folder, "Resources", "layout", name + ".axml")).Root, context);
        }

        View Build(XElement element, Content.Context context)
        {
            string tag = element.Name.LocalName;
            tag = tag.Substring(tag.LastIndexOf('.') + 1);
            View view;
            switch (tag)
            {
                case "TextView": view = new TextView(context); break;
                case "Button": view = new Button(context); break;
                case "EditText": view = new EditText(context); break;
                case "CheckBox": view = new CheckBox(context); break;
                case "ProgressBar": view = new ProgressBar(context); break;
                case "ImageButton": view = new ImageButton(context); break;
                case "ImageView": view = new ImageView(context); break;
                case "ListView": view = new ListView(context); break;
                case "Toolbar": view = new Toolbar(context); break;
                case "AdView": view = new Gms.Ads.AdView(context); break;
                case "WebView": view = new Webkit.WebView(context); break;
                case "CoordinatorLayout": view = new Support.Design.Widget.CoordinatorLayout(context); break;
                case "LinearLayout": view = new LinearLayout(context); break;
                // Any other element name becomes a plain ViewGroup, and only id, text and
                // visibility are read from the attributes; Android's inflater throws for a class
                // it cannot find and applies the other attributes.
                default: view = new ViewGroup(context); break;
            }
            view.Id = IdOf((string)element.Attribute(android + "id"));
            var text = view as TextView;
            if (text != null) text.Text = Text((string)element.Attribute(android + "text")) ?? "";
            string visibility = (string)element.Attribute(android + "visibility");
            if (visibility == "gone") view.Visibility = ViewStates.Gone;
            else if (visibility == "invisible") view.Visibility = ViewStates.Invisible;
            var group = view as ViewGroup;
            if (group != null) foreach (var child in element.Elements()) group.AddView(Build(child, context));
            return view;
        }

        /// <summary>Adds the items of a menu resource, titles and icons resolved.</summary>
        public void InflateMenu(int menu, IMenu into)
        {
            var target = (Menu)into;
            foreach (var item in XDocument.Load(Path.Combine(folder, "Resources", "menu", Name("Menu", menu) + ".xml")).Root.Elements("item"))
                target.Items.Add(new MenuItem
                {
                    ItemId = IdOf((string)item.Attribute(android + "id")),
                    Title = Text((string)item.Attribute(android + "title")),
                    Visible = (string)item.Attribute(android + "visible") != "false",
                    Icon = new Graphics.Drawables.Drawable()
                });
        }
    }

    /// <summary>SharedPreferences kept in the device folder, one file a name, so settings survive a restart.</summary>
    public class Prefs
    {
        readonly string folder;

        public Prefs(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public Content.ISharedPreferences Get(string name)
        {
            return new Content.SharedPreferences(Path.Combine(folder, name + ".xml"));
        }
    }
}
