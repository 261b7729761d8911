#pragma warning disable 1591

namespace DroneAlert.com.dortenia.dw {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DroneWatcherServiceSoap", Namespace="DroneWatcher")]
    public class DroneWatcherService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback WriteAlertOperationCompleted;
        
        private System.Threading.SendOrPostCallback DroneListStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback NotListStringOperationCompleted;
        
        private System.Threading.SendOrPostCallback CatchAllOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_HistoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_History_plusOperationCompleted;
        
        private System.Threading.SendOrPostCallback Register_Verified_CheckOperationCompleted;
        
        private System.Threading.SendOrPostCallback Register_VerificationOperationCompleted;
        
        private System.Threading.SendOrPostCallback Register_RemoveUnVerifiedOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisteredFlightOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterDroneCheckOperationCompleted;
        
        private System.Threading.SendOrPostCallback RegisterDroneOperationCompleted;
        
        private System.Threading.SendOrPostCallback RemoveDroneOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionIntOperationCompleted;
        
        private System.Threading.SendOrPostCallback WriteHeartBeat_App_Decrypt_Return_PlusOperationCompleted;
        
        private System.Threading.SendOrPostCallback Drone_WebTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback WriteHeartBeat_App_Return_plusOperationCompleted;
        
        private System.Threading.SendOrPostCallback WriteApp_ErrorBoolOperationCompleted;
        
        private System.Threading.SendOrPostCallback GroupGetOperationCompleted;
        
        private System.Threading.SendOrPostCallback Group_CheckOperationCompleted;
        
        private System.Threading.SendOrPostCallback GroupUserGetOperationCompleted;
        
        private System.Threading.SendOrPostCallback GroupDeleteOperationCompleted;
        
        private System.Threading.SendOrPostCallback GroupUserLeaveOperationCompleted;
        
        private System.Threading.SendOrPostCallback GroupUserRemoveOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public DroneWatcherService() {
            this.Url = System.Environment.GetEnvironmentVariable("DW_WS_URL") ?? "https://dw4.service.example/dw_ws/dronewatcher_v480.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event WriteAlertCompletedEventHandler WriteAlertCompleted;
        
        /// <remarks/>
        public event DroneListStringCompletedEventHandler DroneListStringCompleted;
        
        /// <remarks/>
        public event NotListStringCompletedEventHandler NotListStringCompleted;
        
        /// <remarks/>
        public event CatchAllCompletedEventHandler CatchAllCompleted;
        
        /// <remarks/>
        public event Get_HistoryCompletedEventHandler Get_HistoryCompleted;
        
        /// <remarks/>
        public event Get_History_plusCompletedEventHandler Get_History_plusCompleted;
        
        /// <remarks/>
        public event Register_Verified_CheckCompletedEventHandler Register_Verified_CheckCompleted;
        
        /// <remarks/>
        public event Register_VerificationCompletedEventHandler Register_VerificationCompleted;
        
        /// <remarks/>
        public event Register_RemoveUnVerifiedCompletedEventHandler Register_RemoveUnVerifiedCompleted;
        
        /// <remarks/>
        public event RegisteredFlightCompletedEventHandler RegisteredFlightCompleted;
        
        /// <remarks/>
        public event RegisterDroneCheckCompletedEventHandler RegisterDroneCheckCompleted;
        
        /// <remarks/>
        public event RegisterDroneCompletedEventHandler RegisterDroneCompleted;
        
        /// <remarks/>
        public event RemoveDroneCompletedEventHandler RemoveDroneCompleted;
        
        /// <remarks/>
        public event GetVersionIntCompletedEventHandler GetVersionIntCompleted;
        
        /// <remarks/>
        public event WriteHeartBeat_App_Decrypt_Return_PlusCompletedEventHandler WriteHeartBeat_App_Decrypt_Return_PlusCompleted;
        
        /// <remarks/>
        public event Drone_WebTestCompletedEventHandler Drone_WebTestCompleted;
        
        /// <remarks/>
        public event WriteHeartBeat_App_Return_plusCompletedEventHandler WriteHeartBeat_App_Return_plusCompleted;
        
        /// <remarks/>
        public event WriteApp_ErrorBoolCompletedEventHandler WriteApp_ErrorBoolCompleted;
        
        /// <remarks/>
        public event GroupGetCompletedEventHandler GroupGetCompleted;
        
        /// <remarks/>
        public event Group_CheckCompletedEventHandler Group_CheckCompleted;
        
        /// <remarks/>
        public event GroupUserGetCompletedEventHandler GroupUserGetCompleted;
        
        /// <remarks/>
        public event GroupDeleteCompletedEventHandler GroupDeleteCompleted;
        
        /// <remarks/>
        public event GroupUserLeaveCompletedEventHandler GroupUserLeaveCompleted;
        
        /// <remarks/>
        public event GroupUserRemoveCompletedEventHandler GroupUserRemoveCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/WriteAlert", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool WriteAlert(string BSSID, string SSID, string level, string lat, string lon, string bearing, string user, string AppVersion, string Accuracy) {
            object[] results = this.Invoke("WriteAlert", new object[] {
                        BSSID,
                        SSID,
                        level,
                        lat,
                        lon,
                        bearing,
                        user,
                        AppVersion,
                        Accuracy});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void WriteAlertAsync(string BSSID, string SSID, string level, string lat, string lon, string bearing, string user, string AppVersion, string Accuracy) {
            this.WriteAlertAsync(BSSID, SSID, level, lat, lon, bearing, user, AppVersion, Accuracy, null);
        }
        
        /// <remarks/>
        public void WriteAlertAsync(string BSSID, string SSID, string level, string lat, string lon, string bearing, string user, string AppVersion, string Accuracy, object userState) {
            if ((this.WriteAlertOperationCompleted == null)) {
                this.WriteAlertOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteAlertOperationCompleted);
            }
            this.InvokeAsync("WriteAlert", new object[] {
                        BSSID,
                        SSID,
                        level,
                        lat,
                        lon,
                        bearing,
                        user,
                        AppVersion,
                        Accuracy}, this.WriteAlertOperationCompleted, userState);
        }
        
        private void OnWriteAlertOperationCompleted(object arg) {
            if ((this.WriteAlertCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteAlertCompleted(this, new WriteAlertCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/DroneListString", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string DroneListString(string info, string version) {
            object[] results = this.Invoke("DroneListString", new object[] {
                        info,
                        version});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void DroneListStringAsync(string info, string version) {
            this.DroneListStringAsync(info, version, null);
        }
        
        /// <remarks/>
        public void DroneListStringAsync(string info, string version, object userState) {
            if ((this.DroneListStringOperationCompleted == null)) {
                this.DroneListStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDroneListStringOperationCompleted);
            }
            this.InvokeAsync("DroneListString", new object[] {
                        info,
                        version}, this.DroneListStringOperationCompleted, userState);
        }
        
        private void OnDroneListStringOperationCompleted(object arg) {
            if ((this.DroneListStringCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DroneListStringCompleted(this, new DroneListStringCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/NotListString", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string NotListString(string info, string version) {
            object[] results = this.Invoke("NotListString", new object[] {
                        info,
                        version});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void NotListStringAsync(string info, string version) {
            this.NotListStringAsync(info, version, null);
        }
        
        /// <remarks/>
        public void NotListStringAsync(string info, string version, object userState) {
            if ((this.NotListStringOperationCompleted == null)) {
                this.NotListStringOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNotListStringOperationCompleted);
            }
            this.InvokeAsync("NotListString", new object[] {
                        info,
                        version}, this.NotListStringOperationCompleted, userState);
        }
        
        private void OnNotListStringOperationCompleted(object arg) {
            if ((this.NotListStringCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NotListStringCompleted(this, new NotListStringCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/CatchAll", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CatchAll(string BSSID, string SSID, string level, string lat, string lon, string bearing, string user, string AppVersion, string Accuracy) {
            object[] results = this.Invoke("CatchAll", new object[] {
                        BSSID,
                        SSID,
                        level,
                        lat,
                        lon,
                        bearing,
                        user,
                        AppVersion,
                        Accuracy});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CatchAllAsync(string BSSID, string SSID, string level, string lat, string lon, string bearing, string user, string AppVersion, string Accuracy) {
            this.CatchAllAsync(BSSID, SSID, level, lat, lon, bearing, user, AppVersion, Accuracy, null);
        }
        
        /// <remarks/>
        public void CatchAllAsync(string BSSID, string SSID, string level, string lat, string lon, string bearing, string user, string AppVersion, string Accuracy, object userState) {
            if ((this.CatchAllOperationCompleted == null)) {
                this.CatchAllOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCatchAllOperationCompleted);
            }
            this.InvokeAsync("CatchAll", new object[] {
                        BSSID,
                        SSID,
                        level,
                        lat,
                        lon,
                        bearing,
                        user,
                        AppVersion,
                        Accuracy}, this.CatchAllOperationCompleted, userState);
        }
        
        private void OnCatchAllOperationCompleted(object arg) {
            if ((this.CatchAllCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CatchAllCompleted(this, new CatchAllCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/Get_History", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Get_History(string device) {
            object[] results = this.Invoke("Get_History", new object[] {
                        device});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Get_HistoryAsync(string device) {
            this.Get_HistoryAsync(device, null);
        }
        
        /// <remarks/>
        public void Get_HistoryAsync(string device, object userState) {
            if ((this.Get_HistoryOperationCompleted == null)) {
                this.Get_HistoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_HistoryOperationCompleted);
            }
            this.InvokeAsync("Get_History", new object[] {
                        device}, this.Get_HistoryOperationCompleted, userState);
        }
        
        private void OnGet_HistoryOperationCompleted(object arg) {
            if ((this.Get_HistoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_HistoryCompleted(this, new Get_HistoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/Get_History_plus", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Get_History_plus(string device, string dtPara) {
            object[] results = this.Invoke("Get_History_plus", new object[] {
                        device,
                        dtPara});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Get_History_plusAsync(string device, string dtPara) {
            this.Get_History_plusAsync(device, dtPara, null);
        }
        
        /// <remarks/>
        public void Get_History_plusAsync(string device, string dtPara, object userState) {
            if ((this.Get_History_plusOperationCompleted == null)) {
                this.Get_History_plusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_History_plusOperationCompleted);
            }
            this.InvokeAsync("Get_History_plus", new object[] {
                        device,
                        dtPara}, this.Get_History_plusOperationCompleted, userState);
        }
        
        private void OnGet_History_plusOperationCompleted(object arg) {
            if ((this.Get_History_plusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_History_plusCompleted(this, new Get_History_plusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/Register_Verified_Check", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Register_Verified_Check(string deviceId) {
            object[] results = this.Invoke("Register_Verified_Check", new object[] {
                        deviceId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Register_Verified_CheckAsync(string deviceId) {
            this.Register_Verified_CheckAsync(deviceId, null);
        }
        
        /// <remarks/>
        public void Register_Verified_CheckAsync(string deviceId, object userState) {
            if ((this.Register_Verified_CheckOperationCompleted == null)) {
                this.Register_Verified_CheckOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegister_Verified_CheckOperationCompleted);
            }
            this.InvokeAsync("Register_Verified_Check", new object[] {
                        deviceId}, this.Register_Verified_CheckOperationCompleted, userState);
        }
        
        private void OnRegister_Verified_CheckOperationCompleted(object arg) {
            if ((this.Register_Verified_CheckCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Register_Verified_CheckCompleted(this, new Register_Verified_CheckCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/Register_Verification", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Register_Verification(string number, string deviceid, string verified) {
            object[] results = this.Invoke("Register_Verification", new object[] {
                        number,
                        deviceid,
                        verified});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Register_VerificationAsync(string number, string deviceid, string verified) {
            this.Register_VerificationAsync(number, deviceid, verified, null);
        }
        
        /// <remarks/>
        public void Register_VerificationAsync(string number, string deviceid, string verified, object userState) {
            if ((this.Register_VerificationOperationCompleted == null)) {
                this.Register_VerificationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegister_VerificationOperationCompleted);
            }
            this.InvokeAsync("Register_Verification", new object[] {
                        number,
                        deviceid,
                        verified}, this.Register_VerificationOperationCompleted, userState);
        }
        
        private void OnRegister_VerificationOperationCompleted(object arg) {
            if ((this.Register_VerificationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Register_VerificationCompleted(this, new Register_VerificationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/Register_RemoveUnVerified", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Register_RemoveUnVerified(string deviceid) {
            object[] results = this.Invoke("Register_RemoveUnVerified", new object[] {
                        deviceid});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Register_RemoveUnVerifiedAsync(string deviceid) {
            this.Register_RemoveUnVerifiedAsync(deviceid, null);
        }
        
        /// <remarks/>
        public void Register_RemoveUnVerifiedAsync(string deviceid, object userState) {
            if ((this.Register_RemoveUnVerifiedOperationCompleted == null)) {
                this.Register_RemoveUnVerifiedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegister_RemoveUnVerifiedOperationCompleted);
            }
            this.InvokeAsync("Register_RemoveUnVerified", new object[] {
                        deviceid}, this.Register_RemoveUnVerifiedOperationCompleted, userState);
        }
        
        private void OnRegister_RemoveUnVerifiedOperationCompleted(object arg) {
            if ((this.Register_RemoveUnVerifiedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Register_RemoveUnVerifiedCompleted(this, new Register_RemoveUnVerifiedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/RegisteredFlight", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RegisteredFlight(string deviceId, string ssid, string lat, string lon, string action) {
            object[] results = this.Invoke("RegisteredFlight", new object[] {
                        deviceId,
                        ssid,
                        lat,
                        lon,
                        action});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void RegisteredFlightAsync(string deviceId, string ssid, string lat, string lon, string action) {
            this.RegisteredFlightAsync(deviceId, ssid, lat, lon, action, null);
        }
        
        /// <remarks/>
        public void RegisteredFlightAsync(string deviceId, string ssid, string lat, string lon, string action, object userState) {
            if ((this.RegisteredFlightOperationCompleted == null)) {
                this.RegisteredFlightOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisteredFlightOperationCompleted);
            }
            this.InvokeAsync("RegisteredFlight", new object[] {
                        deviceId,
                        ssid,
                        lat,
                        lon,
                        action}, this.RegisteredFlightOperationCompleted, userState);
        }
        
        private void OnRegisteredFlightOperationCompleted(object arg) {
            if ((this.RegisteredFlightCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisteredFlightCompleted(this, new RegisteredFlightCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/RegisterDroneCheck", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RegisterDroneCheck(string deviceId) {
            object[] results = this.Invoke("RegisterDroneCheck", new object[] {
                        deviceId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void RegisterDroneCheckAsync(string deviceId) {
            this.RegisterDroneCheckAsync(deviceId, null);
        }
        
        /// <remarks/>
        public void RegisterDroneCheckAsync(string deviceId, object userState) {
            if ((this.RegisterDroneCheckOperationCompleted == null)) {
                this.RegisterDroneCheckOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterDroneCheckOperationCompleted);
            }
            this.InvokeAsync("RegisterDroneCheck", new object[] {
                        deviceId}, this.RegisterDroneCheckOperationCompleted, userState);
        }
        
        private void OnRegisterDroneCheckOperationCompleted(object arg) {
            if ((this.RegisterDroneCheckCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterDroneCheckCompleted(this, new RegisterDroneCheckCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/RegisterDrone", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RegisterDrone(string name, string phone, string ssid, string make, string model, bool wifi, string deviceId) {
            object[] results = this.Invoke("RegisterDrone", new object[] {
                        name,
                        phone,
                        ssid,
                        make,
                        model,
                        wifi,
                        deviceId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void RegisterDroneAsync(string name, string phone, string ssid, string make, string model, bool wifi, string deviceId) {
            this.RegisterDroneAsync(name, phone, ssid, make, model, wifi, deviceId, null);
        }
        
        /// <remarks/>
        public void RegisterDroneAsync(string name, string phone, string ssid, string make, string model, bool wifi, string deviceId, object userState) {
            if ((this.RegisterDroneOperationCompleted == null)) {
                this.RegisterDroneOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterDroneOperationCompleted);
            }
            this.InvokeAsync("RegisterDrone", new object[] {
                        name,
                        phone,
                        ssid,
                        make,
                        model,
                        wifi,
                        deviceId}, this.RegisterDroneOperationCompleted, userState);
        }
        
        private void OnRegisterDroneOperationCompleted(object arg) {
            if ((this.RegisterDroneCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RegisterDroneCompleted(this, new RegisterDroneCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/RemoveDrone", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RemoveDrone(string deviceId, string drone) {
            object[] results = this.Invoke("RemoveDrone", new object[] {
                        deviceId,
                        drone});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void RemoveDroneAsync(string deviceId, string drone) {
            this.RemoveDroneAsync(deviceId, drone, null);
        }
        
        /// <remarks/>
        public void RemoveDroneAsync(string deviceId, string drone, object userState) {
            if ((this.RemoveDroneOperationCompleted == null)) {
                this.RemoveDroneOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRemoveDroneOperationCompleted);
            }
            this.InvokeAsync("RemoveDrone", new object[] {
                        deviceId,
                        drone}, this.RemoveDroneOperationCompleted, userState);
        }
        
        private void OnRemoveDroneOperationCompleted(object arg) {
            if ((this.RemoveDroneCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RemoveDroneCompleted(this, new RemoveDroneCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/GetVersionInt", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetVersionInt() {
            object[] results = this.Invoke("GetVersionInt", new object[0]);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GetVersionIntAsync() {
            this.GetVersionIntAsync(null);
        }
        
        /// <remarks/>
        public void GetVersionIntAsync(object userState) {
            if ((this.GetVersionIntOperationCompleted == null)) {
                this.GetVersionIntOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionIntOperationCompleted);
            }
            this.InvokeAsync("GetVersionInt", new object[0], this.GetVersionIntOperationCompleted, userState);
        }
        
        private void OnGetVersionIntOperationCompleted(object arg) {
            if ((this.GetVersionIntCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVersionIntCompleted(this, new GetVersionIntCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/WriteHeartBeat_App_Decrypt_Return_Plus", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string WriteHeartBeat_App_Decrypt_Return_Plus(string Client, string Device, string Program, string lat, string lon, string bat, string Accuracy) {
            object[] results = this.Invoke("WriteHeartBeat_App_Decrypt_Return_Plus", new object[] {
                        Client,
                        Device,
                        Program,
                        lat,
                        lon,
                        bat,
                        Accuracy});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void WriteHeartBeat_App_Decrypt_Return_PlusAsync(string Client, string Device, string Program, string lat, string lon, string bat, string Accuracy) {
            this.WriteHeartBeat_App_Decrypt_Return_PlusAsync(Client, Device, Program, lat, lon, bat, Accuracy, null);
        }
        
        /// <remarks/>
        public void WriteHeartBeat_App_Decrypt_Return_PlusAsync(string Client, string Device, string Program, string lat, string lon, string bat, string Accuracy, object userState) {
            if ((this.WriteHeartBeat_App_Decrypt_Return_PlusOperationCompleted == null)) {
                this.WriteHeartBeat_App_Decrypt_Return_PlusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteHeartBeat_App_Decrypt_Return_PlusOperationCompleted);
            }
            this.InvokeAsync("WriteHeartBeat_App_Decrypt_Return_Plus", new object[] {
                        Client,
                        Device,
                        Program,
                        lat,
                        lon,
                        bat,
                        Accuracy}, this.WriteHeartBeat_App_Decrypt_Return_PlusOperationCompleted, userState);
        }
        
        private void OnWriteHeartBeat_App_Decrypt_Return_PlusOperationCompleted(object arg) {
            if ((this.WriteHeartBeat_App_Decrypt_Return_PlusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteHeartBeat_App_Decrypt_Return_PlusCompleted(this, new WriteHeartBeat_App_Decrypt_Return_PlusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/Drone_WebTest", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Drone_WebTest(string xphoneid) {
            object[] results = this.Invoke("Drone_WebTest", new object[] {
                        xphoneid});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Drone_WebTestAsync(string xphoneid) {
            this.Drone_WebTestAsync(xphoneid, null);
        }
        
        /// <remarks/>
        public void Drone_WebTestAsync(string xphoneid, object userState) {
            if ((this.Drone_WebTestOperationCompleted == null)) {
                this.Drone_WebTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDrone_WebTestOperationCompleted);
            }
            this.InvokeAsync("Drone_WebTest", new object[] {
                        xphoneid}, this.Drone_WebTestOperationCompleted, userState);
        }
        
        private void OnDrone_WebTestOperationCompleted(object arg) {
            if ((this.Drone_WebTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Drone_WebTestCompleted(this, new Drone_WebTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/WriteHeartBeat_App_Return_plus", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string WriteHeartBeat_App_Return_plus(string Client, string Device, string Program, string lat, string lon, string bat, string Accuracy) {
            object[] results = this.Invoke("WriteHeartBeat_App_Return_plus", new object[] {
                        Client,
                        Device,
                        Program,
                        lat,
                        lon,
                        bat,
                        Accuracy});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void WriteHeartBeat_App_Return_plusAsync(string Client, string Device, string Program, string lat, string lon, string bat, string Accuracy) {
            this.WriteHeartBeat_App_Return_plusAsync(Client, Device, Program, lat, lon, bat, Accuracy, null);
        }
        
        /// <remarks/>
        public void WriteHeartBeat_App_Return_plusAsync(string Client, string Device, string Program, string lat, string lon, string bat, string Accuracy, object userState) {
            if ((this.WriteHeartBeat_App_Return_plusOperationCompleted == null)) {
                this.WriteHeartBeat_App_Return_plusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteHeartBeat_App_Return_plusOperationCompleted);
            }
            this.InvokeAsync("WriteHeartBeat_App_Return_plus", new object[] {
                        Client,
                        Device,
                        Program,
                        lat,
                        lon,
                        bat,
                        Accuracy}, this.WriteHeartBeat_App_Return_plusOperationCompleted, userState);
        }
        
        private void OnWriteHeartBeat_App_Return_plusOperationCompleted(object arg) {
            if ((this.WriteHeartBeat_App_Return_plusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteHeartBeat_App_Return_plusCompleted(this, new WriteHeartBeat_App_Return_plusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/WriteApp_ErrorBool", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool WriteApp_ErrorBool(string Device, string sError, string sProcedure, string DeviceVersion, int AppVersion) {
            object[] results = this.Invoke("WriteApp_ErrorBool", new object[] {
                        Device,
                        sError,
                        sProcedure,
                        DeviceVersion,
                        AppVersion});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void WriteApp_ErrorBoolAsync(string Device, string sError, string sProcedure, string DeviceVersion, int AppVersion) {
            this.WriteApp_ErrorBoolAsync(Device, sError, sProcedure, DeviceVersion, AppVersion, null);
        }
        
        /// <remarks/>
        public void WriteApp_ErrorBoolAsync(string Device, string sError, string sProcedure, string DeviceVersion, int AppVersion, object userState) {
            if ((this.WriteApp_ErrorBoolOperationCompleted == null)) {
                this.WriteApp_ErrorBoolOperationCompleted = new System.Threading.SendOrPostCallback(this.OnWriteApp_ErrorBoolOperationCompleted);
            }
            this.InvokeAsync("WriteApp_ErrorBool", new object[] {
                        Device,
                        sError,
                        sProcedure,
                        DeviceVersion,
                        AppVersion}, this.WriteApp_ErrorBoolOperationCompleted, userState);
        }
        
        private void OnWriteApp_ErrorBoolOperationCompleted(object arg) {
            if ((this.WriteApp_ErrorBoolCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.WriteApp_ErrorBoolCompleted(this, new WriteApp_ErrorBoolCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/GroupGet", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GroupGet(string device) {
            object[] results = this.Invoke("GroupGet", new object[] {
                        device});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GroupGetAsync(string device) {
            this.GroupGetAsync(device, null);
        }
        
        /// <remarks/>
        public void GroupGetAsync(string device, object userState) {
            if ((this.GroupGetOperationCompleted == null)) {
                this.GroupGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGroupGetOperationCompleted);
            }
            this.InvokeAsync("GroupGet", new object[] {
                        device}, this.GroupGetOperationCompleted, userState);
        }
        
        private void OnGroupGetOperationCompleted(object arg) {
            if ((this.GroupGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GroupGetCompleted(this, new GroupGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/Group_Check", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Group_Check(string Action, string group, string user, string device, string pwd) {
            object[] results = this.Invoke("Group_Check", new object[] {
                        Action,
                        group,
                        user,
                        device,
                        pwd});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Group_CheckAsync(string Action, string group, string user, string device, string pwd) {
            this.Group_CheckAsync(Action, group, user, device, pwd, null);
        }
        
        /// <remarks/>
        public void Group_CheckAsync(string Action, string group, string user, string device, string pwd, object userState) {
            if ((this.Group_CheckOperationCompleted == null)) {
                this.Group_CheckOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGroup_CheckOperationCompleted);
            }
            this.InvokeAsync("Group_Check", new object[] {
                        Action,
                        group,
                        user,
                        device,
                        pwd}, this.Group_CheckOperationCompleted, userState);
        }
        
        private void OnGroup_CheckOperationCompleted(object arg) {
            if ((this.Group_CheckCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Group_CheckCompleted(this, new Group_CheckCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/GroupUserGet", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GroupUserGet(string group) {
            object[] results = this.Invoke("GroupUserGet", new object[] {
                        group});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GroupUserGetAsync(string group) {
            this.GroupUserGetAsync(group, null);
        }
        
        /// <remarks/>
        public void GroupUserGetAsync(string group, object userState) {
            if ((this.GroupUserGetOperationCompleted == null)) {
                this.GroupUserGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGroupUserGetOperationCompleted);
            }
            this.InvokeAsync("GroupUserGet", new object[] {
                        group}, this.GroupUserGetOperationCompleted, userState);
        }
        
        private void OnGroupUserGetOperationCompleted(object arg) {
            if ((this.GroupUserGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GroupUserGetCompleted(this, new GroupUserGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/GroupDelete", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GroupDelete(string sGroup) {
            object[] results = this.Invoke("GroupDelete", new object[] {
                        sGroup});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GroupDeleteAsync(string sGroup) {
            this.GroupDeleteAsync(sGroup, null);
        }
        
        /// <remarks/>
        public void GroupDeleteAsync(string sGroup, object userState) {
            if ((this.GroupDeleteOperationCompleted == null)) {
                this.GroupDeleteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGroupDeleteOperationCompleted);
            }
            this.InvokeAsync("GroupDelete", new object[] {
                        sGroup}, this.GroupDeleteOperationCompleted, userState);
        }
        
        private void OnGroupDeleteOperationCompleted(object arg) {
            if ((this.GroupDeleteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GroupDeleteCompleted(this, new GroupDeleteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/GroupUserLeave", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GroupUserLeave(string Device, string sGroup) {
            object[] results = this.Invoke("GroupUserLeave", new object[] {
                        Device,
                        sGroup});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GroupUserLeaveAsync(string Device, string sGroup) {
            this.GroupUserLeaveAsync(Device, sGroup, null);
        }
        
        /// <remarks/>
        public void GroupUserLeaveAsync(string Device, string sGroup, object userState) {
            if ((this.GroupUserLeaveOperationCompleted == null)) {
                this.GroupUserLeaveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGroupUserLeaveOperationCompleted);
            }
            this.InvokeAsync("GroupUserLeave", new object[] {
                        Device,
                        sGroup}, this.GroupUserLeaveOperationCompleted, userState);
        }
        
        private void OnGroupUserLeaveOperationCompleted(object arg) {
            if ((this.GroupUserLeaveCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GroupUserLeaveCompleted(this, new GroupUserLeaveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("DroneWatcher/GroupUserRemove", RequestNamespace="DroneWatcher", ResponseNamespace="DroneWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GroupUserRemove(string sUser, string sGroup) {
            object[] results = this.Invoke("GroupUserRemove", new object[] {
                        sUser,
                        sGroup});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void GroupUserRemoveAsync(string sUser, string sGroup) {
            this.GroupUserRemoveAsync(sUser, sGroup, null);
        }
        
        /// <remarks/>
        public void GroupUserRemoveAsync(string sUser, string sGroup, object userState) {
            if ((this.GroupUserRemoveOperationCompleted == null)) {
                this.GroupUserRemoveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGroupUserRemoveOperationCompleted);
            }
            this.InvokeAsync("GroupUserRemove", new object[] {
                        sUser,
                        sGroup}, this.GroupUserRemoveOperationCompleted, userState);
        }
        
        private void OnGroupUserRemoveOperationCompleted(object arg) {
            if ((this.GroupUserRemoveCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GroupUserRemoveCompleted(this, new GroupUserRemoveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}

#pragma warning restore 1591
