// Stand-in for the DroneWatcher ASMX web service: SOAP 1.1 document/literal, namespace
// "DroneWatcher", as the app's DroneWatcherService proxy calls it.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace DroneAlert.Server
{
    /// <summary>The app's EncryptString (3DES ECB, PKCS7, key MD5 of the shared key string, Base64).</summary>
    public static class Crypto
    {
        /// <summary>The value of DroneWatcherApp.hash.</summary>
        public const string Key = "<encryption-key>";

        static TripleDESCryptoServiceProvider Des()
        {
            using (var md5 = new MD5CryptoServiceProvider())
                return new TripleDESCryptoServiceProvider
                {
                    Key = md5.ComputeHash(Encoding.UTF8.GetBytes(Key)),
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7
                };
        }

        public static string Encrypt(string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            using (var des = Des())
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(b, 0, b.Length));
        }

        public static string Decrypt(string text)
        {
            byte[] b = Convert.FromBase64String(text);
            using (var des = Des())
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(b, 0, b.Length));
        }

        /// <summary>Decrypts an "enc" argument; a value that is not one is taken as it is.</summary>
        public static string TryDecrypt(string text)
        {
            if (string.IsNullOrEmpty(text)) return text ?? "";
            try { return Decrypt(text); }
            catch { return text; }
        }
    }

    public class Soap
    {
        static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Ns = "DroneWatcher";

        readonly Store store;

        public Soap(Store store)
        {
            this.store = store;
        }

        public void Handle(HttpListenerContext ctx)
        {
            string method = "";
            string reply;
            int status = 200;
            try
            {
                if (ctx.Request.HttpMethod != "POST") throw new SoapFault("soap:Client", "POST a SOAP 1.1 request");
                XElement call;
                try
                {
                    call = XDocument.Load(ctx.Request.InputStream).Root?.Element(Env + "Body")?.Elements().FirstOrDefault();
                }
                catch (Exception ex)
                {
                    throw new SoapFault("soap:Client", "bad request: " + ex.Message);
                }
                if (call == null) throw new SoapFault("soap:Client", "no SOAP body");
                string action = (ctx.Request.Headers["SOAPAction"] ?? "").Trim('"', ' ');
                method = action.StartsWith("DroneWatcher/") ? action.Substring("DroneWatcher/".Length) : call.Name.LocalName;
                var args = call.Elements().GroupBy(e => e.Name.LocalName).ToDictionary(g => g.Key, g => g.First().Value);
                string result = Invoke(method, name => args.TryGetValue(name, out var v) ? v : "");
                reply = Envelope(new XElement(Ns + (method + "Response"), new XElement(Ns + (method + "Result"), result)));
            }
            catch (Exception ex)
            {
                status = 500;
                var f = ex as SoapFault;
                reply = Envelope(new XElement(Env + "Fault",
                    new XElement("faultcode", f?.Code ?? "soap:Server"),
                    new XElement("faultstring", ex.Message),
                    new XElement("detail")));
            }
            byte[] body = new UTF8Encoding(false).GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        /// <summary>Runs one web method; arg reads a parameter by element name ("" when absent).</summary>
        string Invoke(string method, Func<string, string> arg)
        {
            Func<string, string> enc = name => Crypto.TryDecrypt(arg(name));
            switch (method)
            {
                case "GetVersionInt":
                    return store.VersionCode.ToString(CultureInfo.InvariantCulture);
                case "DroneListString":
                    return store.DroneList();
                case "NotListString":
                    return store.NotList();
                case "WriteAlert":
                case "CatchAll":
                    store.AddDetection(new Store.Detection
                    {
                        Time = DateTime.Now,
                        CatchAll = method == "CatchAll",
                        Bssid = enc("BSSID"), Ssid = enc("SSID"), Level = enc("level"),
                        Lat = enc("lat"), Lon = enc("lon"), Bearing = enc("bearing"),
                        Device = enc("user"), Version = enc("AppVersion"), Accuracy = enc("Accuracy")
                    });
                    return "true";
                case "WriteHeartBeat_App_Decrypt_Return_Plus":
                    return store.AddHeartbeat(new Store.Heartbeat
                    {
                        Time = DateTime.Now,
                        Client = enc("Client"), Device = enc("Device"), Version = enc("Program"),
                        Lat = enc("lat"), Lon = enc("lon"), Battery = enc("bat"), Accuracy = enc("Accuracy")
                    });
                case "WriteApp_ErrorBool":
                    int.TryParse(arg("AppVersion"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int appVersion);
                    store.AddError(new Store.AppError
                    {
                        Time = DateTime.Now, Device = arg("Device"), Error = arg("sError"),
                        Procedure = arg("sProcedure"), OsVersion = arg("DeviceVersion"), AppVersion = appVersion
                    });
                    return "true";
                case "Get_History":
                    return store.History(arg("device"));
                case "Get_History_plus":
                    return store.HistoryDay(arg("device"), arg("dtPara"));
                case "Group_Check":
                    return store.GroupCheck(arg("Action"), arg("group"), arg("user"), arg("device"), arg("pwd"));
                case "GroupGet":
                    return store.GroupGet(arg("device"));
                case "GroupUserGet":
                    return store.GroupUsers(arg("group"));
                case "GroupDelete":
                    return Bool(store.GroupDelete(arg("sGroup")));
                case "GroupUserLeave":
                    return Bool(store.GroupLeave(arg("Device"), arg("sGroup")));
                case "GroupUserRemove":
                    return Bool(store.GroupRemoveUser(arg("sUser"), arg("sGroup")));
                case "RegisterDrone":
                    return store.RegisterDrone(new Store.Registration
                    {
                        Name = enc("name"), Phone = enc("phone"), Ssid = enc("ssid"), Make = enc("make"), Model = enc("model"),
                        Wifi = string.Equals(arg("wifi"), "true", StringComparison.OrdinalIgnoreCase),
                        Device = enc("deviceId")
                    });
                case "RegisterDroneCheck":
                    return store.RegisterDroneCheck(enc("deviceId"));
                case "Register_Verification":
                    return store.Verification(enc("number"), enc("deviceid"), enc("verified"));
                case "Register_Verified_Check":
                    return store.VerifiedCheck(enc("deviceId"));
                case "Register_RemoveUnVerified":
                    return store.RemoveUnverified(enc("deviceid"));
                case "RegisteredFlight":
                    return store.Flight(enc("deviceId"), enc("ssid"), enc("lat"), enc("lon"), enc("action"));
                case "RemoveDrone":
                    return store.RemoveDrone(enc("deviceId"), enc("drone"));
                default:
                    throw new SoapFault("soap:Client", "unknown method: " + method);
            }
        }

        static string Bool(bool b) => b ? "true" : "false";

        static string Envelope(XElement content)
        {
            var doc = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(Env + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", Env),
                    new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
                    new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
                    new XElement(Env + "Body", content)));
            return doc.Declaration + doc.ToString(SaveOptions.DisableFormatting);
        }

        class SoapFault : Exception
        {
            public readonly string Code;
            public SoapFault(string code, string message) : base(message) { Code = code; }
        }
    }
}
