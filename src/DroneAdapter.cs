using Android.App;
using Android.Views;
using Android.Widget;

namespace DroneAlert
{
    /// <summary>
    /// One row of the main list: a detection, or a placeholder whose fields are "none" and whose
    /// DisplayName is the message to show.
    /// </summary>
    public class MainDroneEntry
    {
        public int Id { get; set; }
        public string BSSID { get; set; }
        public string SSID { get; set; }
        public string Make { get; set; }
        public string ModelName { get; set; }
        public int Signal { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Shows MainActivity._dronelist, one DisplayName a row. The static list is read on every
    /// call, so NotifyDataSetChanged after the list changes is enough.
    /// </summary>
    public class DroneAdapter : BaseAdapter<MainDroneEntry>
    {
        Activity context;

        public DroneAdapter(Activity context) : base()
        {
            this.context = context;
        }

        public override MainDroneEntry this[int position]
        {
            get { return MainActivity._dronelist[position]; }
        }

        // No list yet means no rows.
        public override int Count
        {
            get { return MainActivity._dronelist == null ? 0 : MainActivity._dronelist.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = this[position].DisplayName;
            return view;
        }
    }
}
