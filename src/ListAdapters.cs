using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    /// <summary>
    /// One row of the group, member and history lists. Only Heading is shown.
    /// </summary>
    public class TableItem
    {
        public string Heading { get; set; }
        public string SubHeading { get; set; }
        public int ImageResourceId { get; set; }
    }

    /// <summary>
    /// A list of items shown one a row in the framework's one-line row (text in Text1), in the
    /// order of the list, so a click position indexes the caller's list too.
    /// </summary>
    public class TextListAdapter<T> : BaseAdapter<T>
    {
        Activity context;
        List<T> items;
        System.Func<T, string> text;

        public TextListAdapter(Activity context, List<T> items, System.Func<T, string> text) : base()
        {
            this.context = context;
            this.items = items;
            this.text = text;
        }

        public override T this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = text(items[position]);
            return view;
        }
    }

    /// <summary>
    /// TableItems, one Heading a row.
    /// </summary>
    public class TableItemAdapter : TextListAdapter<TableItem>
    {
        public TableItemAdapter(Activity context, List<TableItem> items) : base(context, items, item => item.Heading)
        {
        }
    }

    // the user's groups (dialog_group)
    public class MyGroupListAdapter : TableItemAdapter
    {
        public MyGroupListAdapter(Activity context, List<TableItem> items) : base(context, items)
        {
        }
    }

    // a group's members, for its creator (dialog_group_users_creator)
    public class MyMemberListAdapter : TableItemAdapter
    {
        public MyMemberListAdapter(Activity context, List<TableItem> items) : base(context, items)
        {
        }
    }

    // the days with detections (dialog_history)
    public class MyHistoryListAdapter : TableItemAdapter
    {
        public MyHistoryListAdapter(Activity context, List<TableItem> items) : base(context, items)
        {
        }
    }

    /// <summary>
    /// A plain list of strings, one a row. GetItem is BaseAdapter&lt;string&gt;'s, which hands back
    /// this[position], so ListView.GetItemAtPosition(n).ToString() is row n's text.
    /// </summary>
    public class MyListViewAdapter : TextListAdapter<string>
    {
        public MyListViewAdapter(Activity context, List<string> items) : base(context, items, item => item)
        {
        }
    }
}
