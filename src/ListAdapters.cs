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
    /// The one way every list adapter here shows a row: the framework's one-line row with the text
    /// in Text1, reusing convertView when the list hands one back.
    /// </summary>
    static class TextRow
    {
        public static View GetView(Activity context, View convertView, ViewGroup parent, string text)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = text;
            return view;
        }
    }

    /// <summary>
    /// A list of TableItem, one Heading a row, in the order of the list, so a click position
    /// indexes the caller's list too.
    /// </summary>
    public class TableItemAdapter : BaseAdapter<TableItem>
    {
        Activity context;
        List<TableItem> items;

        public TableItemAdapter(Activity context, List<TableItem> items) : base()
        {
            this.context = context;
            this.items = items;
        }

        public override TableItem this[int position]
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
            return TextRow.GetView(context, convertView, parent, items[position].Heading);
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
    public class MyListViewAdapter : BaseAdapter<string>
    {
        Activity context;
        List<string> items;

        public MyListViewAdapter(Activity context, List<string> items) : base()
        {
            this.context = context;
            this.items = items;
        }

        public override string this[int position]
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
            return TextRow.GetView(context, convertView, parent, items[position]);
        }
    }
}
