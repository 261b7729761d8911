// Stand-in for Android.Views and Android.Widget: plain view objects built from the layout XML, which the phone
// driver renders one a line and clicks; only the members the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Driver;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum WindowFeatures { NoTitle = 1 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { }

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewGroup Parent { get; internal set; }
        public event EventHandler Click;

        /// <summary>
        /// Views of another type with the same id are skipped and the search goes on, unlike
        /// Android, which stops at the first view with that id; id 0, the default here, never
        /// matches.
        /// </summary>
        public T FindViewById<T>(int id) where T : View
        {
            return Tree().OfType<T>().FirstOrDefault(v => v.Id == id && id != 0);
        }

        public void SetBackgroundColor(Color color) { }

        internal virtual IEnumerable<View> Tree() { yield return this; }

        /// <summary>Shown on screen: this view and every parent visible.</summary>
        internal bool Shown { get { return Visibility == ViewStates.Visible && (Parent == null || Parent.Shown); } }

        /// <summary>Listed on the screen: anything but unnamed layouts.</summary>
        internal virtual bool Listed { get { return !(this is ViewGroup) || Id != 0; } }

        internal virtual string Label { get { return null; } }

        internal virtual string State { get { return null; } }

        internal void PerformClick()
        {
            // A disabled view ignores the click here, while Android's performClick calls the
            // listener whatever the enabled state.
            if (Enabled && Click != null) Click(this, EventArgs.Empty);
        }

        internal string Describe(Res res)
        {
            string line = GetType().Name;
            string name = res.IdName(Id);
            if (name != "") line += " " + name;
            if (State != null) line += ": " + State;
            if (!Shown) line += " (hidden)";
            else if (!Enabled) line += " (disabled)";
            return line;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child)
        {
            // A child that already has a parent is added without the IllegalStateException Android
            // throws, so it stays in its old parent's list too.
            child.Parent = this;
            children.Add(child);
        }

        internal override IEnumerable<View> Tree()
        {
            yield return this;
            foreach (var child in children) foreach (var view in child.Tree()) yield return view;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Phone.Current.Res.Inflate(resource, context);
            // The inflated view is returned even when it is attached, whereas Android returns root
            // in that case.
            if (root != null && attachToRoot) root.AddView(view);
            return view;
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.Object TitleFormatted { get; }
        Graphics.Drawables.Drawable Icon { get; }
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Graphics.Drawables.Drawable icon);
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) { return Items.FirstOrDefault(i => i.ItemId == id); }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; internal set; }
        internal string Title;
        internal bool Visible;
        public Java.Lang.Object TitleFormatted { get { return new Java.Lang.String(Title); } }
        public Graphics.Drawables.Drawable Icon { get; internal set; }

        public IMenuItem SetIcon(int iconRes)
        {
            Icon = new Graphics.Drawables.Drawable();
            return this;
        }

        public IMenuItem SetIcon(Graphics.Drawables.Drawable icon)
        {
            Icon = icon;
            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu) { Phone.Current.Res.InflateMenu(menuRes, menu); }
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public int WindowAnimations { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public bool RequestFeature(WindowFeatures feature) { return true; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class Toast : Java.Lang.Object
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast { text = text }; }

        public static Toast MakeText(Context context, int resId, ToastLength duration) { return new Toast { text = Phone.Current.Res.GetString(resId) }; }

        public void Show() { Phone.Current.Print("toast: " + text); }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; } = "";

        internal override string Label { get { return Text; } }

        internal override string State { get { return Text; } }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class CheckBox : Button
    {
        public CheckBox(Context context) : base(context) { Click += (o, e) => Checked = !Checked; }

        public bool Checked { get; set; }

        internal override string State { get { return (Checked ? "[x] " : "[ ] ") + Text; } }
    }

    /// <summary>The framework's list rows; checked state comes from the list.</summary>
    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        public int Max { get; set; } = 100;
        public int Progress { get; set; }

        internal override string State { get { return Progress + "/" + Max; } }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public void SetLogo(int resId) { }
    }

    public interface IListAdapter : IDisposable
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() { }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) { return new Java.Lang.String(this[position]?.ToString()); }
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly int layout;
        readonly IList<T> items;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            layout = textViewResourceId;
            items = objects;
        }

        public override int Count { get { return items.Count; } }

        public override T this[int position] { get { return items[position]; } }

        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is ignored and a new row is inflated on every call, unlike Android's
            // ArrayAdapter, which reuses it.
            var view = (TextView)new LayoutInflater(context).Inflate(layout, parent, false);
            view.Text = items[position]?.ToString();
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal void RaiseItemClick(int position, View view)
        {
            // The id passed is the position, not the adapter's GetItemId as in Android.
            if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this, view, position, position));
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; private set; }
            public View View { get; private set; }
            public int Position { get; private set; }
            public long Id { get; private set; }
        }
    }

    public class ListView : AdapterView
    {
        readonly SortedDictionary<int, bool> checks = new SortedDictionary<int, bool>();
        IListAdapter adapter;

        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                checks.Clear();
            }
        }

        public ChoiceMode ChoiceMode { get; set; }

        public void SetItemChecked(int position, bool value)
        {
            // Android skips this call when ChoiceMode is None and, in Single mode, clears other
            // checks only when value is true or the position was checked; here a false value still
            // clears every check.
            if (ChoiceMode == ChoiceMode.Single) checks.Clear();
            checks[position] = value;
        }

        public Util.SparseBooleanArray CheckedItemPositions
        {
            get
            {
                // Android gives null when ChoiceMode is None; this always builds a new array.
                var array = new Util.SparseBooleanArray();
                foreach (var check in checks) array.Put(check.Key, check.Value);
                return array;
            }
        }

        /// <summary>
        /// A null adapter throws here; Android returns null for it and for a negative position.
        /// </summary>
        public Java.Lang.Object GetItemAtPosition(int position) { return adapter.GetItem(position); }

        internal void PerformItemClick(int position)
        {
            if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
            else if (ChoiceMode == ChoiceMode.Multiple) SetItemChecked(position, !IsChecked(position));
            RaiseItemClick(position, adapter.GetView(position, null, this));
        }

        bool IsChecked(int position)
        {
            bool value;
            return checks.TryGetValue(position, out value) && value;
        }

        /// <summary>The rows as the adapter's GetView makes them.</summary>
        internal IEnumerable<string> Rows()
        {
            if (adapter == null) yield break;
            for (int i = 0; i < adapter.Count; i++)
            {
                var row = adapter.GetView(i, null, this);
                string text = string.Join(" ", row.Tree().OfType<TextView>().Where(t => t.Shown).Select(t => t.Text));
                string mark = ChoiceMode == ChoiceMode.None ? "" : IsChecked(i) ? "[x] " : "[ ] ";
                yield return i + ": " + mark + text;
            }
        }
    }
}
