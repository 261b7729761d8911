/*
 * Shows the device's registered drones in a multiple-choice dialog and lets the user start or stop
 * flights, remove drones and register new ones. Each of these goes to a web service through
 * _app.WS_string with encrypted arguments. The application object holds five parallel selection
 * lists and the in-flight list, so they outlive the dialog. OnCreateView makes sure those lists
 * exist, OnActivityCreated fetches the '*'-separated drone list and SetList binds it; every later
 * action calls the service, fetches the list again and calls SetList. A registration form and an
 * unverified-drone prompt report back through events, and new registrations are confirmed by SMS.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Graphics;
using Android.Util;
using Util = Android.Util;

namespace DroneAlert {
    /// <summary>
    /// Main dialog. SetList fills mItems, mName, mPhone, mMake and mModel in step, so position n of
    /// the list view picks entry n of each of them.
    /// </summary>
    class dialog_fly : DialogFragment
    {
        /// <summary>
        /// Buttons of the inflated layout, found in OnCreateView, where each Click is wired to the
        /// handler of the same name.
        /// </summary>
        Button mRegister;
        Button mFly;
        Button mFlyStop;
        Button mRemove;
        Button mExit;

        ListView mListView;
        /// <summary>
        /// Display text per verified drone: field 4 and field 2 of the server row joined by three
        /// spaces, with ' in flight' appended while flying. Without the suffix, this same text is
        /// what mCheckedSSID and mInFlight store, so it acts as the drone's key.
        /// </summary>
        List<string> mItems;
        List<string> mMake;
        List<string> mModel;
        List<string> mName;
        List<string> mPhone;
        List<bool> bInFlight;
        /// <summary>
        /// Holds phone and field 4 joined by '*' for each unverified drone found on a 'load' pass;
        /// the resend handler splits these back apart.
        /// </summary>
        List<string> mUnVerified;

        /// <summary>
        /// Heading and instruction texts, switched between the register-first wording and the
        /// pick-drones wording after list fetches.
        /// </summary>
        TextView mRegisterText;
        TextView mListText;

        /// <summary>
        /// Last raw reply of the RegisterDroneCheck call. It is either one of the status words
        /// tested in OnActivityCreated and SetList, or rows separated by '*' with comma-separated
        /// fields.
        /// </summary>
        string mDroneList = "";
        /// <summary>
        /// Reply of the last RegisterDrone call, written by Check_Registration on a worker thread
        /// and read by the caller after its await.
        /// </summary>
        string mCheck = "";

        /// <summary>
        /// The application object, cast from the global context. It supplies the service call,
        /// encryption, device id, location and the lists shared with other screens.
        /// </summary>
        DroneWatcherApp _app = (DroneWatcherApp)(Android.App.Application.Context);

        /// <summary>
        /// Inflates the layout, wires every handler and creates any shared list still null, because
        /// SetList, the click handlers and Record_Flight read those lists with no null checks.
        /// Lists that already exist keep their contents, which is how an earlier selection survives
        /// reopening. On any exception the method returns null and the dialog gets no view.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                var view = inflater.Inflate(Resource.Layout.dialog_fly, container, false);

                mRegister = view.FindViewById<Button>(Resource.Id.bu_register);
                mFly = view.FindViewById<Button>(Resource.Id.bu_fly);
                mFlyStop = view.FindViewById<Button>(Resource.Id.bu_fly_stop);
                mRemove = view.FindViewById<Button>(Resource.Id.bu_remove);
                mExit = view.FindViewById<Button>(Resource.Id.bu_fly_cancel);
                mListView = view.FindViewById<ListView>(Resource.Id.lv_list);
                mRegisterText = view.FindViewById<TextView>(Resource.Id.tv_dialog_fly_top);
                mListText = view.FindViewById<TextView>(Resource.Id.tv_dialog_fly_instructions);

                mListView.SetBackgroundColor(Android.Graphics.Color.Gray);

                mRegister.Click += mRegister_Click;
                mFly.Click += mFly_Click;
                mFlyStop.Click += mFlyStop_Click;
                mRemove.Click += mRemove_Click;
                mExit.Click += mExit_Click;
                mListView.ItemClick += MListView_ItemClick;

                if (_app.mCheckedName == null)
                {
                    _app.mCheckedName = new List<string>();
                }
                if (_app.mCheckedPhone == null)
                {
                    _app.mCheckedPhone = new List<string>();
                }
                if (_app.mCheckedSSID == null)
                {
                    _app.mCheckedSSID = new List<string>();
                }
                if (_app.mCheckedMake == null)
                {
                    _app.mCheckedMake = new List<string>();
                }
                if (_app.mCheckedModel == null)
                {
                    _app.mCheckedModel = new List<string>();
                }
                if (_app.mInFlight == null)
                {
                    _app.mInFlight = new List<string>();
                }

                return view;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// RequestFeature must come before base.OnActivityCreated, which sets the dialog's content,
        /// since Android rejects window features requested after that. The method is async void, so
        /// the list fetch completes after the framework call has returned and any failure is only
        /// logged.
        /// </summary>
        public override async void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;

            try
            {
                // The service call runs on a worker thread; the await resumes on the UI thread, so
                // the text views below can be set directly.
                mDroneList = await CheckReg();

                // Any of these replies means no drones can be shown, and an empty reply counts the
                // same.
                if (mDroneList == "error" || mDroneList == "waiting" || mDroneList == "no internet" || mDroneList == "" || mDroneList == "no registered drones")
                {
                    mRegisterText.Text = "You need to register a drone before flying.";
                    mListText.Text = "No registered drones found.";
                }
                else
                {
                    mRegisterText.Text = "Register a new drone.";
                    mListText.Text = "Or pick the drones you are flying.";
                }
                // 'load' is the only caller tag that lets SetList collect unverified drones and
                // raise the unverified prompt. The prompt can therefore appear when the dialog
                // opens but not after the reloads that follow later actions.
                SetList("load");
            }

            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "OnActivityCreated", err.Message.ToString());
            }
        }

        /// <summary>
        /// Parses mDroneList into the row lists and binds a fresh multiple-choice adapter. It then
        /// re-checks rows the user picked earlier, and on a 'load' pass offers to resend or cancel
        /// unverified registrations. When mDroneList is empty nothing is rebuilt or bound.
        /// </summary>
        public void SetList(string calledfrom)
        {
            try
            {
                // Set when at least one unverified row is met during a 'load' pass; it decides
                // whether the prompt is shown after binding.
                bool bSendRegister = false;                

                // reload listview
                if (mListView.Adapter != null)
                {
                    mListView.Adapter.Dispose();
                }
                if (mDroneList.Length != 0)
                {
                    mItems = new List<string>();
                    mName = new List<string>();
                    mPhone = new List<string>();
                    mMake = new List<string>();
                    mModel = new List<string>();
                    bInFlight = new List<bool>();
                    mUnVerified = new List<string>();

                    // "no registered drones" and the replies that mean no usable list ("false" is
                    // what WS_string answers on failure) leave the lists empty, so an empty
                    // adapter is bound below.
                    if (mDroneList == "no registered drones" || mDroneList == "error" || mDroneList == "waiting" || mDroneList == "no internet" || mDroneList == "false")
                    {
                        mItems.Clear();
                        mName.Clear();
                        mPhone.Clear();
                        mMake.Clear();
                        mModel.Clear();
                        bInFlight.Clear();
                    }
                    else
                    {
                        // Rows are split on '*' and fields on ','; empty pieces, such as the one
                        // after a trailing '*', are skipped. A row needs at least seven fields,
                        // else indexing throws and the catch at the end abandons the whole pass
                        // before binding.
                        foreach (string item in mDroneList.Split('*'))
                        {
                            if (item != "")
                            {
                                string[] sSplit = item.Split(',');
                                // For the row 'n,5551234,s,mk,md,true,True' the display text is
                                // 'md   s'. Field 5 is 'true', so 'md   s' is added to
                                // _app.mInFlight and the row is shown as 'md   s in flight'.
                                string sDisplayItem = sSplit[4] + "   " + sSplit[2];
                                // A suffix added here from the shared in-flight list is kept only
                                // if field 5 is 'true'; otherwise the else branch strips it again,
                                // so the server's field decides what is shown.
                                foreach (var flying in _app.mInFlight)
                                {
                                    if (flying == sDisplayItem && !flying.Contains("in flight"))
                                    {
                                        sDisplayItem = sDisplayItem + " in flight";
                                    }
                                }
                                // When the server reports a flight the app had not recorded, the
                                // plain text is added to the shared in-flight list so the fly
                                // buttons and Record_Flight see it too.
                                if (sSplit[5] == "true")
                                {
                                    bInFlight.Add(true);
                                    if (!sDisplayItem.Contains("in flight"))
                                    {
                                        _app.mInFlight.Add(sDisplayItem);
                                        sDisplayItem = sDisplayItem + " in flight";
                                    }
                                }
                                else
                                {
                                    bInFlight.Add(false);
                                    sDisplayItem = sDisplayItem.Replace(" in flight", "");
                                }

                                //Unverified items stored
                                if (sSplit[6] == "False")
                                {
                                    if (calledfrom == "load")
                                    {
                                        bSendRegister = true;
                                        // Stored as phone*field 4, the same pair a verification
                                        // text is sent with, so a resend repeats the original
                                        // message.
                                        mUnVerified.Add(sSplit[1] + "*" + sSplit[4]);  
                                    }
                                }
                                else
                                {
                                    mItems.Add(sDisplayItem);
                                    mName.Add(sSplit[0]);
                                    mPhone.Add(sSplit[1]);
                                    mMake.Add(sSplit[3]);
                                    mModel.Add(sSplit[4]);
                                }
                            }
                        }
                    }

                    // The adapter shows mItems with built-in check boxes; ChoiceMode.Multiple lets
                    // the list keep its own checked state, which MListView_ItemClick mirrors into
                    // the shared lists.
                    var adapter = new ArrayAdapter<string>(this.Activity, Android.Resource.Layout.SimpleListItemMultipleChoice, mItems);
                    mListView.Adapter = adapter;
                    mListView.ChoiceMode = ChoiceMode.Multiple;

                    // Re-checks rows whose text matches a saved selection, so picks survive both a
                    // reload and reopening the dialog. iRow advances with mItems, matching the
                    // adapter's positions.
                    int iRow = 0;
                    foreach (string item in mItems)
                    {
                        // This loop iterates a snapshot because it may add to mCheckedSSID,
                        // which keeps one entry a drone.
                        foreach (var check in _app.mCheckedSSID.ToList())
                        {
                            // A saved entry matches the row text with or without the ' in flight'
                            // suffix; the plain text is then added if missing.
                            if (check == item || check == item + " in flight")
                            {
                                mListView.SetItemChecked(iRow, true);
                                if (!_app.mCheckedSSID.Contains(item)) _app.mCheckedSSID.Add(item);
                            }
                        }
                        iRow = iRow + 1;
                    }

                    // The prompt's handler is attached right after Show and answers to the two
                    // words 'cancel' and 'resend', which the prompt's buttons send.
                    if (bSendRegister)
                    {
                        FragmentTransaction transaction = FragmentManager.BeginTransaction();
                        dialog_UnVerified dialog = new dialog_UnVerified();
                        dialog.Show(transaction, "create or join a group");
                        dialog.mOnUnVerifiedCompleted += async (o, e) =>
                        {
                            if (e == "cancel")
                            {
                                // "cancel" asks the service, off the UI thread, to drop every
                                // unverified registration for this device. The toast appears only
                                // when the reply is exactly "success".
                                string sRemove = await Task.Factory.StartNew(() => RemoveUnVerified());
                                if (sRemove == "success")
                                {
                                    Toast.MakeText(this.Activity, sRemove, ToastLength.Short).Show();
                                }
                            }
                            else if (e == "resend")
                            {
                                // Resend sends one SMS for every unverified drone collected on the
                                // load pass. A toast appears for each text whose sending did not
                                // throw.
                                foreach (string row in mUnVerified)
                                {
                                    string[] sVerify = row.Split('*');
                                    if (SendVerificationText(sVerify[0], sVerify[1]))
                                    {
                                        string sReturn = "sent verification text for " + sVerify[1];
                                        Toast.MakeText(this.Activity, sReturn, ToastLength.Short).Show();
                                    }                                    
                                }
                            }
                        };
                    }
                }
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "SetList", err.Message.ToString());
            }
        }

        /// <summary>
        /// Toggles a tapped row in the five shared selection lists. If its plain text is already in
        /// mCheckedSSID, the row's name, phone, text, make and model are removed; otherwise all
        /// five are added. e.Position indexes mItems and its parallel lists, which SetList keeps in
        /// step.
        /// </summary>
        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var bAdd = true; //add item to checked lists
                string sItem = mItems[e.Position];
                // The suffix is dropped so a drone matches its saved entry whether or not it is
                // flying; Record_Flight appends the suffix again when it checks a drone's state.
                sItem = sItem.Replace(" in flight", "");
                if (_app.mCheckedSSID.Count != 0)
                {
                    foreach (var item in _app.mCheckedSSID)
                    {
                        if (item == sItem)
                        {
                            bAdd = false;//remove item from checked lists
                        }
                    }
                }
                if (bAdd)
                {
                    _app.mCheckedName.Add(mName[e.Position]);
                    _app.mCheckedPhone.Add(mPhone[e.Position]);
                    _app.mCheckedSSID.Add(sItem.Replace(" in flight", ""));
                    _app.mCheckedMake.Add(mMake[e.Position]);
                    _app.mCheckedModel.Add(mModel[e.Position]);
                }
                else
                {
                    _app.mCheckedName.Remove(mName[e.Position]);
                    _app.mCheckedPhone.Remove(mPhone[e.Position]);
                    _app.mCheckedSSID.Remove(sItem.Replace(" in flight", ""));
                    _app.mCheckedMake.Remove(mMake[e.Position]);
                    _app.mCheckedModel.Remove(mModel[e.Position]);
                }
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "MListView_ItemClick", err.Message.ToString());
            }
        }

        private void mExit_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// Opens the registration form and subscribes to its completion event, whose handler
        /// registers the drone and refreshes this dialog.
        /// </summary>
        private void mRegister_Click(object sender, EventArgs e)
        {
            try
            {
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                dialog_register_form dialog = new dialog_register_form();
                dialog.Show(transaction, "Register a drone");
                dialog.mOnRegFormComplete += Register_mOnRegFormComplete;
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "mRegister_Click", err.Message.ToString());
            }
        }

        /// <summary>
        /// Records a flight start for each selected drone the list does not show in flight. It
        /// clears the selection if the last reply was 'success', then fetches and rebinds the list
        /// without the unverified prompt. These steps are the same whatever the in-flight count.
        /// </summary>
        private async void mFly_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selection nothing is sent and only a toast appears.
                if (_app.mCheckedSSID.Count == 0)
                {
                    Toast.MakeText(this.Activity, "no drones selected", ToastLength.Short).Show();
                    return;
                }

                if (_app.mInFlight.Count != 0)
                {
                    string sReturn = await Record_Flight("start");
                    // Record_Flight returns the last service reply, not a summary. With two
                    // selected drones, a failed first call and a successful second one still clear
                    // the whole selection. If no drone qualified the reply is 'waiting' and
                    // nothing is cleared.
                    if (sReturn == "success")
                    {
                        _app.mCheckedMake.Clear();
                        _app.mCheckedModel.Clear();
                        _app.mCheckedName.Clear();
                        _app.mCheckedPhone.Clear();
                        _app.mCheckedSSID.Clear();
                    }
                    string sList = await CheckReg();

                    mDroneList = sList;
                    // Any tag but 'load' makes SetList skip unverified rows, so the prompt is not
                    // shown again on this reload.
                    SetList("false");
                }
                else
                {
                    string sReturn = await Record_Flight("start");
                    if (sReturn == "success")
                    {
                        _app.mCheckedMake.Clear();
                        _app.mCheckedModel.Clear();
                        _app.mCheckedName.Clear();
                        _app.mCheckedPhone.Clear();
                        _app.mCheckedSSID.Clear();
                    }
                    string sList = await CheckReg();

                    mDroneList = sList;
                    SetList("false");
                }
               
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "mFly_Click error {0}", err.Message.ToString());
            }
        }

        /// <summary>
        /// Records a flight stop for each selected drone the list shows in flight, then clears and
        /// reloads as the start does. When the shared in-flight list is empty it does nothing,
        /// without a toast, even if drones are selected.
        /// </summary>
        private async void mFlyStop_Click(object sender, EventArgs e)
        {
            try
            {
                if (_app.mCheckedSSID.Count == 0)
                {
                    Toast.MakeText(this.Activity, "no drones selected", ToastLength.Short).Show();
                    return;
                }
                if (_app.mInFlight.Count != 0)
                {
                    string sReturn = await Record_Flight("stop");
                    if (sReturn == "success")
                    {
                        _app.mCheckedMake.Clear();
                        _app.mCheckedModel.Clear();
                        _app.mCheckedName.Clear();
                        _app.mCheckedPhone.Clear();
                        _app.mCheckedSSID.Clear();
                    }
                    string sList = await CheckReg();

                    mDroneList = sList;
                    SetList("false");
                }
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "mFlyStop_Click error {0}", err.Message.ToString());
            }
        }

        /// <summary>
        /// Removes each selected drone with its own RemoveDrone call and reloads and rebinds the
        /// list after every one. A failed call only shows a toast naming the drone's text, and the
        /// loop goes on with the next drone.
        /// </summary>
        private async void mRemove_Click(object sender, EventArgs e)
        {
            Util.Log.Debug("dialog_fly", "mRemove_Click");
            string sCheck = "waiting";
            try
            {
                // Iterates a snapshot, since a removal below clears mCheckedSSID while this loop
                // is running.
                foreach (var row in _app.mCheckedSSID.ToList())
                {
                    // Each call is awaited before the next one starts, so removals run one at a
                    // time in selection order and sCheck holds only the current reply when tested.
                    await Task.Factory.StartNew(() =>
                    {
                        string[] param = { "RemoveDrone", _app.EncryptString(_app.mDeviceId), _app.EncryptString(row) };
                        sCheck = _app.WS_string(param).ToString();
                    });
                    if (sCheck == "success")
                    {
                        Toast.MakeText(this.Activity, "drone removed", ToastLength.Short).Show();
                        // As after a recorded flight, the selection is cleared, so no removed
                        // drone stays picked for the next flight.
                        _app.mCheckedMake.Clear();
                        _app.mCheckedModel.Clear();
                        _app.mCheckedName.Clear();
                        _app.mCheckedPhone.Clear();
                        _app.mCheckedSSID.Clear();
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, "failed to remove " + row, ToastLength.Short).Show();
                    }

                    // Only the no-drones wording is set here; if drones remain, the headings keep
                    // whatever they showed before.
                    mDroneList = await CheckReg();

                    if (mDroneList == "error" || mDroneList == "waiting" || mDroneList == "no internet" || mDroneList == "" || mDroneList == "no registered drones")
                    {
                        mRegisterText.Text = "You need to register a drone before flying.";
                        mListText.Text = "No registered drones found.";
                    }                    
                    SetList("false");
                }

            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "mRemove_Click", err.Message.ToString());
            }
        }

        /// <summary>
        /// Receives the form's data. 'none' in name or phone is what the form sends on cancel, and
        /// then nothing happens. Otherwise the drone is registered, and on 'success' a verification
        /// SMS goes to the entered phone, the verification receiver starts and the list is
        /// reloaded.
        /// </summary>
        private async void Register_mOnRegFormComplete(object sender, OnRegistrationEnterEventArgs e)
        {
            try
            {
                if (e.Name != "none" && e.Phone != "none")
                {
                    await Check_Registration(e.Name, e.Phone, e.SSID, e.Make, e.Model, e.WIFI);

                    // Stays 'fail' for any reply other than the three handled below. It also stays
                    // 'fail' on 'success' when the SMS throws, though the list is still reloaded
                    // then.
                    string sReturn = "fail";

                    if (mCheck == "success")
                    {
                        // The text names the model and the phone, the same pair SetList stores for
                        // unverified drones, so a later resend sends an identical message.
                        if (SendVerificationText(e.Phone, e.Model))
                        {                            
                            _app.VerificationBroadCastReceiver("start");
                            sReturn = "sent verification text for " + e.Name + "," + e.Phone + "," + e.SSID;
                        }
                        mDroneList = "";
                        mDroneList = await CheckReg();
                        if (mDroneList == "error" || mDroneList == "waiting" || mDroneList == "no internet" || mDroneList == "" || mDroneList == "no registered drones")
                        {
                            mRegisterText.Text = "You need to register a drone before flying.";
                            mListText.Text = "No registered drones found.";
                        }
                        else
                        {
                            mRegisterText.Text = "Register a new drone.";
                            mListText.Text = "Or pick the drones you are flying.";
                        }
                        SetList("false");
                    }
                    else if (mCheck == "registered")
                    {
                        sReturn = e.Name + "," + e.Phone + "," + e.SSID + " already registered";
                    }
                    else if (mCheck == "error")
                    {
                        sReturn = "failed to registered " + e.Name + "," + e.Phone + "," + e.SSID;
                    }
                    Toast.MakeText(this.Activity, sReturn, ToastLength.Short).Show();
                }
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "Register_mOnRegFormComplete error {0}", err.Message);
            }
        }

        #region Service Calls
        /// <summary>
        /// Sends RegisterDrone with the six entered values and the device id, all encrypted except
        /// the WIFI flag, which goes as 'True' or 'False'. mCheck is set to 'wait' first, so if the
        /// call throws the caller finds 'wait' and shows the 'fail' toast.
        /// </summary>
        private async Task Check_Registration(string name, string phone, string ssid, string make, string model, bool wifi)
        {
            try
            {
                Util.Log.Debug("dialog_fly", "Check_Registration");
                mCheck = "wait";

                await Task.Factory.StartNew(() =>
                {
                    string[] param = { "RegisterDrone", _app.EncryptString(name), _app.EncryptString(phone), _app.EncryptString(ssid), _app.EncryptString(make), _app.EncryptString(model), wifi.ToString(), _app.EncryptString(_app.mDeviceId) };
                    mCheck = _app.WS_string(param).ToString();
                });
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "Check_Registration", err.Message.ToString());
            }
        }

        /// <summary>
        /// Asks the service for this device's drone list and returns the reply unchanged. An
        /// exception in the call, including a null reply failing at ToString, yields 'error', which
        /// callers treat as no drones.
        /// </summary>
        private async Task<string> CheckReg()
        {
            try
            {
                Util.Log.Debug("dialog_fly", "CheckReg");
                string sCheck = "waiting";

                await Task.Factory.StartNew(() =>
                {
                    string[] param = { "RegisterDroneCheck", _app.EncryptString(_app.mDeviceId)
                    };
                    sCheck = _app.WS_string(param).ToString();
                });

                return sCheck;
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "CheckReg", err.Message.ToString());
                return "error";
            }
        }

        /// <summary>
        /// Sends one RegisteredFlight call per selected drone with the device id, the drone's
        /// display text, the current latitude and longitude, and the action, each encrypted. Drones
        /// whose shown state already matches the action get a toast instead of a call. After each
        /// call the in-flight list changes on success, and _app.mFlight is set to whether any drone
        /// is still recorded in flight.
        /// </summary>
        private async Task<string> Record_Flight(string action)
        {
            Util.Log.Debug("dialog_fly", "Record_Flight");
            string sCheck = "waiting";
            // Toast text for the current drone, rebuilt after each call.
            string sReturnToMain = "fail";

            try
            {
                // A snapshot, since a row tapped while a call is awaited changes mCheckedSSID.
                foreach (var row in _app.mCheckedSSID.ToList())
                {
                    // A drone the list shows in flight is not started again, and one it shows
                    // landed is not stopped again.
                    if ((action == "start" && !mItems.Contains(row + " in flight")) || (action == "stop" && mItems.Contains(row + " in flight")))
                    {                       
                        await Task.Factory.StartNew(() =>
                        {
                            string[] param = { "RegisteredFlight", _app.EncryptString(_app.mDeviceId), _app.EncryptString(row), _app.EncryptString(_app.mLat.ToString()), _app.EncryptString(_app.mLon.ToString()), _app.EncryptString(action) };
                            sCheck = _app.WS_string(param).ToString();
                        });

                        if (sCheck == "success")
                        {
                            if (action == "start")
                            {                                
                                sReturnToMain = "successfully recorded flight for drone " + row;
                                // The plain display text is stored, the same form SetList compares
                                // against when it adds the ' in flight' suffix.
                                _app.mInFlight.Add(row);
                            }
                            else if (action == "stop")
                            {
                                sReturnToMain = "successfully ended flight for drone " + row;
                                _app.mInFlight.Remove(row);
                            }
                            Toast.MakeText(this.Activity, sReturnToMain, ToastLength.Short).Show();
                        }
                        else
                        {
                            if (action == "start")
                            {
                                sReturnToMain = "failed to record flight for drone " + row;
                            }
                            else if (action == "stop")
                            {
                                sReturnToMain = "failed to end flight for drone " + row;
                            }
                            Toast.MakeText(this.Activity, sReturnToMain, ToastLength.Short).Show();
                        }

                        if(_app.mInFlight.Count == 0)
                        {
                            _app.mFlight = false;
                        }
                        else
                        {
                            _app.mFlight = true;
                        }
                    }
                    else if(action == "start" && mItems.Contains(row + " in flight"))
                    {
                        Toast.MakeText(this.Activity, "drone is already in flight", ToastLength.Short).Show();
                    }
                    else if(action == "stop" && !mItems.Contains(row + " in flight"))
                    {
                        Toast.MakeText(this.Activity, "drone flight is already stopped", ToastLength.Short).Show();
                    }
                }               

                // Returns the reply of the last call made, or 'waiting' if no drone qualified;
                // callers treat only 'success' as done. An exception returns 'error' after a
                // toast.
                return sCheck;
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "Record_Flight", err.Message.ToString());
                Toast.MakeText(this.Activity, "error recording flight", ToastLength.Short).Show();
                return "error";
            }
        }

        /// <summary>
        /// Runs synchronously and is called through Task.Factory.StartNew. It asks the service to
        /// drop this device's unverified registrations and then stops the verification receiver. If
        /// the call throws, the receiver is not stopped and the exception message is returned
        /// instead of a reply.
        /// </summary>
        private string RemoveUnVerified()
        {
            Util.Log.Debug("dialog_fly", "RemoveUnVerified");
            try
            {
                string[] param = { "Register_RemoveUnVerified", _app.EncryptString(_app.mDeviceId) };

                string sRet = _app.WS_string(param).ToString();
                _app.VerificationBroadCastReceiver("stop");

                return sRet;
            }
            catch(Exception err)
            {
                return err.Message;
            }            
        }
        #endregion

        private void SendFlightMessage(string ssid, int position, string action)
        {
            try
            {
                if (action == "start")
                {
                    MainActivity.OnGroupsSignalRArgs args = new MainActivity.OnGroupsSignalRArgs("flight start", _app.mDeviceId, "registered:" + _app.mCheckedName[position] + ":" + _app.mCheckedPhone[position] + ":" + _app.mCheckedMake[position] + ":" + _app.mCheckedModel[position], ssid);
                    App.SendDroneServiceMessage(args);
                }
                else
                {
                    MainActivity.OnGroupsSignalRArgs args = new MainActivity.OnGroupsSignalRArgs("flight end", _app.mDeviceId, "registered:" + _app.mCheckedName[position] + ":" + _app.mCheckedPhone[position] + ":" + _app.mCheckedMake[position] + ":" + _app.mCheckedModel[position], ssid);
                    App.SendDroneServiceMessage(args);
                }               
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_fly", "SendFlightMessage error {0}", err.Message.ToString());
            }
        }

        //SMS verification message
        private bool SendVerificationText(string phone, string drone)
        {
            try
            {                
                // The owner's phone gets the text by SMS; the method returns true unless sending throws.
                string sText = "Register drone " + drone + " to " + phone + " reply yes to accept";
                // No sent or delivery intents are passed, so nothing reports whether the text
                // reached the phone.
                Android.Telephony.SmsManager.Default.SendTextMessage(phone, null, sText, null, null);
                return true;
            }
            catch(Exception)
            {
                return false;
            }           
        }

    }

    /// <summary>
    /// Carries the registration form's fields to the main dialog. The form sends 'none' for every
    /// text field and false for WIFI when it is cancelled.
    /// </summary>
    public class OnRegistrationEnterEventArgs : EventArgs
    {
        String sName, sPhone, sSSID, sMake, sModel;
        bool bWIFI;
        public string Name { get { return sName; } set { sName = value; } }
        public string Phone { get { return sPhone; } set { sPhone = value; } }
        public string SSID { get { return sSSID; } set { sSSID = value; } }
        public string Make { get { return sMake; } set { sMake = value; } }
        public string Model { get { return sModel; } set { sModel = value; } }
        public bool WIFI { get { return bWIFI; } set { bWIFI = value; } }

        public OnRegistrationEnterEventArgs(string name, string phone, string ssid, string make, string model, bool wifi)
        {
            Name = name;
            Phone = phone;
            SSID = ssid;
            Make = make;
            Model = model;
            WIFI = wifi;
        }
    }

    /// <summary>
    /// Registration form: validates the entered fields and raises mOnRegFormComplete with them.
    /// Cancel raises the same event with 'none' values and closes the form.
    /// </summary>
    class dialog_register_form : DialogFragment
    {
        Button mRegister;
        Button mExit;
        EditText mName;
        EditText mPhone;
        EditText mSSID;
        EditText mMake;
        EditText mModel;
        CheckBox mWIFI;

        /// <summary>
        /// Assigned in OnCreateView, so RegisterFlight depends on the view having been created
        /// first.
        /// </summary>
        DroneWatcherApp _app;

        /// <summary>
        /// Raised with no null check, so a subscriber must be attached before a button is pressed;
        /// dialog_fly subscribes right after Show.
        /// </summary>
        public event EventHandler<OnRegistrationEnterEventArgs> mOnRegFormComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                var view = inflater.Inflate(Resource.Layout.dialog_register_form, container, false);
                _app = (DroneWatcherApp)(Android.App.Application.Context);
                mRegister = view.FindViewById<Button>(Resource.Id.bu_registerform);
                mExit = view.FindViewById<Button>(Resource.Id.bu_cancel);
                mName = view.FindViewById<EditText>(Resource.Id.et_name);
                mPhone = view.FindViewById<EditText>(Resource.Id.et_phone);
                mSSID = view.FindViewById<EditText>(Resource.Id.et_ssid);
                mMake = view.FindViewById<EditText>(Resource.Id.et_make);
                mModel = view.FindViewById<EditText>(Resource.Id.et_model);
                mWIFI = view.FindViewById<CheckBox>(Resource.Id.chk_wifi);

                mRegister.Click += mRegister_Click;
                mExit.Click += (object sender, EventArgs args) =>
                {
                    // The main dialog's handler sees 'none' and does nothing, and the form then
                    // closes.
                    mOnRegFormComplete(this, new OnRegistrationEnterEventArgs("none", "none", "none", "none", "none", false));
                    Dismiss();
                };
                return view;
            }
            catch(Exception err)
            {
                return null;
            }
        }

        /// <summary>
        /// Matches the whole string against Android's built-in phone pattern; the register click
        /// additionally requires digits only.
        /// </summary>
        public Boolean isValidPhone(String phone)
        {
            return Android.Util.Patterns.Phone.Matcher(phone).Matches();
        }

        /// <summary>
        /// Same window setup as the main dialog: the feature request must precede
        /// base.OnActivityCreated.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

        #region Service Calls
       
        /// <summary>
        /// Sends RegisterDrone with the form's current field values, in the same order and encoding
        /// as Check_Registration. Failures are logged, passed to _app.WriteError and reported as
        /// 'error'.
        /// </summary>
        public async Task<string> RegisterFlight()
        {

            try
            {
                Util.Log.Debug("dialog_register_form", "RegisterFlight");
                var writeResult = "false";

                await Task.Factory.StartNew(() =>
                {
                    string[] param = {
                                        "RegisterDrone",
                                        _app.EncryptString(this.mName.Text),
                                        _app.EncryptString(this.mPhone.Text),
                                        _app.EncryptString(this.mSSID.Text),
                                        _app.EncryptString(this.mMake.Text),
                                        _app.EncryptString(this.mModel.Text),
                                        this.mWIFI.Checked.ToString(),
                                        _app.EncryptString(_app.mDeviceId)
                                 };
                    writeResult = _app.WS_string(param).ToString();
                });
                return writeResult;
            }
            catch (Exception err)
            {
                Util.Log.Debug("dialog_register_form", "RegisterFlight", err.Message.ToString());
                _app.WriteError(err.Message.ToString(), "RegisterFlight");
                return "error";
            }
        }
        #endregion

        /// <summary>
        /// Checks name, phone, make and model in that order, then the digits-only phone, and stops
        /// at the first failure with its toast. A field whose text equals the resource string used
        /// for its toast counts as empty, and SSID is not checked at all. On success the event is
        /// raised and the form is not dismissed here.
        /// </summary>
        private void mRegister_Click(object sender, EventArgs args)
        {
            var bSend = true;

            if (this.mName.Text == "" || this.mName.Text == base.GetString(Resource.String.no_name))
            {
                Toast.MakeText(this.Activity, base.GetString(Resource.String.no_name), ToastLength.Short).Show();
                bSend = false;
            }
            else if (this.mPhone.Text == "" || this.mPhone.Text == base.GetString(Resource.String.no_phone) || !isValidPhone(this.mPhone.Text))
            {
                Toast.MakeText(this.Activity, base.GetString(Resource.String.no_phone), ToastLength.Short).Show();
                bSend = false;
            }
            else if (this.mMake.Text == "" || this.mMake.Text == base.GetString(Resource.String.no_make))
            {
                Toast.MakeText(this.Activity, base.GetString(Resource.String.no_make), ToastLength.Short).Show();
                bSend = false;
            }
            else if (this.mModel.Text == "" || this.mModel.Text == base.GetString(Resource.String.no_model))
            {
                Toast.MakeText(this.Activity, base.GetString(Resource.String.no_model), ToastLength.Short).Show();
                bSend = false;
            }
            
            else if(!this.mPhone.Text.All(char.IsDigit))
            {
                Toast.MakeText(this.Activity, base.GetString(Resource.String.no_phone), ToastLength.Short).Show();
                bSend = false;
            }

            if (bSend)
            {                
                mOnRegFormComplete(this, new OnRegistrationEnterEventArgs(this.mName.Text, this.mPhone.Text, this.mSSID.Text, 
                    this.mMake.Text, this.mModel.Text, this.mWIFI.Checked));
            }
        }
    }

    /// <summary>
    /// Prompt shown by SetList for unverified drones. Each button raises mOnUnVerifiedCompleted
    /// with 'resend' or 'cancel', the two words the handler in SetList tests, and closes the
    /// prompt.
    /// </summary>
    class dialog_UnVerified : DialogFragment
    {
        Button mResend;
        Button mCancel;
        TextView mTextView;

        public event EventHandler<string> mOnUnVerifiedCompleted;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_UnVerified, container, false);

            mTextView = view.FindViewById<TextView>(Resource.Id.tv_Tick);
            mTextView.Text = "You have unverified registered drones.  Resend verification text or cancel registration?";
            mResend = view.FindViewById<Button>(Resource.Id.bu_resend);
            mCancel = view.FindViewById<Button>(Resource.Id.bu_unverified_cancel);

            mResend.Click += mResend_Click;
            mCancel.Click += mCancel_Click;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            base.OnActivityCreated(savedInstanceState);
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

        private void mResend_Click(object sender, EventArgs e)
        {
            mOnUnVerifiedCompleted(this, "resend");
            Dismiss();
        }

        private void mCancel_Click(object sender, EventArgs e)
        {
            // The prompt closes even when raising the event throws.
            try
            {
                mOnUnVerifiedCompleted(this, "cancel");
                Dismiss();
            }
            catch(Exception err)
            {
                Dismiss();
            }
        }
    }

    /// <summary>
    /// Carries two flags, Upgrade and StopAsking, both set by the constructor.
    /// </summary>
    public class OnUpgradeEventArgs : EventArgs
    {
        bool bUpgrade, chkStopAsking;
        public bool Upgrade { get { return bUpgrade; } set { bUpgrade = value; } }
        public bool StopAsking { get { return chkStopAsking; } set { chkStopAsking = value; } }

        public OnUpgradeEventArgs(bool upgrade, bool chkstopasking)
        {
            Upgrade = upgrade;
            StopAsking = chkstopasking;
        }
    }
}
