/*
 * Sorts a scanned Wi-Fi network, given by its SSID and BSSID, into drone or not-drone using three
 * lists of comma-separated rows, and posts sightings to a web service. Assigning iSetLists loads
 * the drone list and then the suppression list from the service, and falls back to built-in lists
 * when the reply is "false" or the call throws. Callers set newSSID first, because assigning
 * newBSSID runs compare at once; they then read bdronecheck, dronemake and dronemodelname. compare
 * records every rejected SSID,BSSID pair in appNotList, so a network seen again exits at the first
 * check. Write_SQL and WriteAll_SQL encrypt each field through the app object and send the fields
 * under two different operation names.
 */
using System;
using System.Collections;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace DroneAlert.Services
{
    public class DW_SQL
    {
        /// <summary>
        /// Rows have the form "prefix,make,model,ssidFragment". compare splits each row on commas
        /// and uses field 0 against the first eight BSSID characters, field 3 as a substring of the
        /// SSID, and fields 1 and 2 as the result. The field is replaced as a whole by
        /// GetDroneList, HardList or the droneList setter, and is never edited in place.
        /// </summary>
        private ArrayList _droneList = new ArrayList();
        /// <summary>
        /// Rows have the form "ssidFragment,prefix", the reverse field order of the drone list. A
        /// row matches when the lowercased SSID contains field 0 and the first eight BSSID
        /// characters equal field 1. A match suppresses the network before any drone matching
        /// happens.
        /// </summary>
        private ArrayList _notList = new ArrayList();
        /// <summary>
        /// Rows have the form "fullSSID,fullBSSID" and are built at runtime by compare from
        /// networks it rejected. compare checks these rows first, comparing the whole BSSID
        /// case-insensitively, so a network already rejected skips both other lists.
        /// </summary>
        private ArrayList _appNotList = new ArrayList();
        /// <summary>
        /// The explicit cast runs when a DW_SQL is constructed, so an application object of any
        /// other type throws an InvalidCastException at that point. Every service call, error
        /// record and encryption step goes through this object.
        /// </summary>
        private DroneWatcherApp _app = (DroneWatcherApp)Android.App.Application.Context;
        private readonly string logTag = "DWLists";

        int _iSetLists;
        /// <summary>
        /// The property is write-only. Assigning any value reloads both lists from the service,
        /// first the drone list and then the suppression list. Each list is replaced wholesale,
        /// either by the service rows or by its built-in fallback.
        /// </summary>
        public int iSetLists
        {
            set
            {
                _iSetLists = value;
                GetDroneList();
                GetNotList();
            }
        }

        private bool _blist;

        /// <summary>
        /// The value is true after GetDroneList accepts a service reply. It is false after
        /// GetDroneList falls back to HardList, whether the reply was "false" or an exception was
        /// thrown.
        /// </summary>
        public bool blist
        {
            get { return _blist; }
            set
            {
                _blist = value;
            }
        }

        /// <summary>
        /// The flag is set by GetNotList in the same way blist is set for the drone list. Outside
        /// code can write it through this public field or through the write-only bNotlist property.
        /// </summary>
        public bool _bnotlist;

        public bool bNotlist
        {
            set
            {
                _bnotlist = value;
            }
        }

        /// <summary>
        /// compare reads the list through this property. Any list assigned here must hold strings
        /// in the four-field drone row form, or compare skips the rows with fewer than four fields.
        /// </summary>
        public ArrayList droneList
        {
            get { return _droneList; }
            set
            {
                _droneList = value;
            }
        }

        /// <summary>
        /// The method sends the operation name, the device id and the version name through
        /// WS_string. A reply is a single string of rows separated by '*'. Splitting drops empty
        /// segments, so "a,b,c,d**e,f,g,h*" yields two rows. A reply of exactly "false", or any
        /// exception, switches to the built-in list instead. Any other reply is accepted as is,
        /// even one that yields no rows; in that case compare finds no drones.
        /// </summary>
        public void GetDroneList()
        {
            try
            {
                Log.Debug(logTag, "GetDroneList");
                ArrayList sList = new ArrayList();

                string reply = "";

                string[] oParam = { "DroneListString", _app.mDeviceId, _app.versionName };
                // ToString is called on whatever WS_string returns. A null return therefore throws
                // a NullReferenceException, which the catch below turns into the built-in
                // fallback.
                reply = _app.WS_string(oParam).ToString();

                if (reply != "false")
                {
                    char[] delimiterChars = { '*' };

                    string[] words = reply.Split(delimiterChars);

                    sList.Clear();

                    foreach (string s in words)
                    {
                        if (s != "")
                        {
                            sList.Add(s);
                        }
                    }
                    // The rows are collected in a local list and swapped in only after the whole
                    // reply has been parsed, so compare never sees a half-filled list from this
                    // path.
                    _droneList = sList;
                    blist = true;
                }
                else
                {
                    // HardList replaces _droneList before blist is cleared. Both the "false" reply
                    // and the catch below end in the same state: the built-in rows are in use and
                    // blist is false.
                    HardList();
                    blist = false;
                }

            }
            catch (Exception er)
            {
                // The error path logs the message, records it through WriteError under this
                // method's name, and then installs the built-in list. Because of this, a failed
                // load leaves compare with the built-in rows rather than an empty list.
                Log.Debug(logTag, "GetDroneList error {0}", er.Message.ToString());
                _app.WriteError(er.Message.ToString(), "GetDroneList");
                blist = false;
                HardList();
            }
        }

        /// <summary>
        /// The method builds the fallback drone list in the same "prefix,make,model,ssidFragment"
        /// form that the service supplies, and replaces _droneList with it. Several rows repeat a
        /// fragment under different prefixes, and some rows appear twice. compare keeps the last
        /// matching row it meets, so the order of the rows decides which make and model are
        /// reported.
        /// </summary>
        public void HardList()
        {
            ArrayList sList = new ArrayList();
            // A field 0 that is not eight characters long can never equal the eight-character
            // BSSID prefix. A row like this can only be matched by compare's SSID-only pass,
            // through its fragment in field 3.
            sList.Add("NULL,RUNCAM,camera,RCSplit");
            sList.Add("00:03:7f,Hover Camera,Passport,HoverCamera");
            sList.Add("00:03:7f,JooVuu,camera,amba_boss");
            sList.Add("00:03:7f,AURUM ELECTRONICS CORP,camera,Smart Guard");
            sList.Add("00:12:1c,Parrot,unknown,bebop");
            sList.Add("00:14:5a,Neratec Solutions,unknown,SSID_IsNotNeededHere");
            sList.Add("00:1e:b5,unknown,camera,WiFi_FPV");
            sList.Add("00:26:7e,Parrot,ArDrone,ardrone");
            sList.Add("00:7e:56,Helicute,drone,Helicute");
            sList.Add("00:b0:0c,unknown,camera,IPCAM");
            sList.Add("00:b0:0c,Holy Stone,Holy Stone,HolyStone");
            sList.Add("00:b0:0c,Promark,P70-VR Drone,P70-VR");
            sList.Add("00:b0:0c,GPX,sky rider,Sky Rider Vox");
            sList.Add("00:e0:4c,JooVuu,camera,amba_boss");
            sList.Add("00:e0:4c,HaloCam,camera,HaloCam");
            sList.Add("00:e0:5c,GoPro,GoPro 2,cgo2");
            sList.Add("00:e0:5d,GoPro,GoPro 3,cgo3");
            sList.Add("00:e0:60,Yuneec,unknown,SSID_IsNotNeededHere");
            sList.Add("00:e0:6d,GoPro,Typhoon,CGO3p");
            sList.Add("04:e6:76,oxblue,camera,oxblue");
            sList.Add("08:ea:40,World Tech Toys,Venom,VenomFPV");
            sList.Add("08:ea:40,AUTO-VOX,camera,AUTO-VOX");
            sList.Add("08:ea:40,GPX,Sky Rider,Sky Rider Vox");
            sList.Add("08:ea:40,Tech Toyz,Aerodrone,Aerodrone");
            sList.Add("08:ea:40,Sky Viper,Sky Viper,skyviper");
            sList.Add("08:ea:40,Promark,P70-VR Drone,P70-VR");
            sList.Add("08:ea:40,Propel,Propel HD Video Drone,Propel HD Video");
            sList.Add("08:ea:40,Propel,Propel Tilt,Propel Tilt");
            sList.Add("08:ea:40,GPX,sky rider,sky rider breeze");
            sList.Add("08:ea:40,Autel Robotics,EVO,TerraCopter_EVO");
            sList.Add("08:ea:40,unknown,camera,DDPai");
            sList.Add("08:ea:40,Kolibri,Discovery,udirc");
            sList.Add("08:ea:40,Helicute,drone,Helicute");
            sList.Add("08:ea:40,unknown,camera,Dashcam");
            sList.Add("08:ea:40,unknown,drone,AIRFUN_UFO");
            sList.Add("10:a4:be,Air Hogs,DR1 Race drone,DR1_RACE_DRONE");
            sList.Add("10:a4:be,Holy Stone,Holy Stone,HolyStone");
            sList.Add("10:a4:be,Promark,P70-VR Drone,P70-VR");
            sList.Add("12:02:6f,AirHogs,AirHog,AirHogs");
            sList.Add("20:f4:1b,Goluk,camera,Goluk");
            sList.Add("20:f4:1b,Guardzilla,camera,Guardzilla");
            sList.Add("20:f4:1b,MJX,MJX,MJX_FPV");
            sList.Add("20:f4:1b,Sky Viper,Sky Viper,skyviper");
            sList.Add("20:f4:1b,StrikerFPV,StrikerFPV,StrikerFPV");
            sList.Add("24:72:60,World Tech Toys,Venom,VenomFPV");
            sList.Add("24:72:60,MJX,MJX C4005,MJX_H_C4005");
            sList.Add("28:6c:07,Skyreo,SimToo,SimToo");
            sList.Add("28:f3:66,Air Hogs,Helix Sentinel,HelixSentinel");
            sList.Add("28:f3:66,HelicMax,drone,HelicMax");
            sList.Add("28:f3:66,Protocol,Dronium One,DroniumOne");
            sList.Add("28:f3:66,Autel Robotics,EVO,TerraCopter_EVO");
            sList.Add("28:f3:66,Kolibri,Discovery,udirc");
            sList.Add("28:f3:66,Guardzilla,camera,Guardzilla");
            sList.Add("28:f3:66,unknown,camera,IP MDS");
            sList.Add("28:f3:66,unknown,camera,BabyView");
            sList.Add("28:f3:66,unknown,camera,CAM-HZDX");
            sList.Add("28:f3:66,unknown,camera,CAR_TCFZ");
            sList.Add("28:f3:66,Guardzilla,camera,Guardzilla");
            sList.Add("28:f3:66,Helicute,drone,Helicute");
            sList.Add("28:f3:66,MJX,MJX,MJX_H_FPV");
            sList.Add("28:f3:66,MJX,MJX,MJX_FPV");
            sList.Add("28:f3:66,Sky Viper,SkyViper,skyviper");
            sList.Add("38:1d:d9,ARI,Onagofly,onagofly");
            sList.Add("3c:33:00,HelicMax,drone,HelicMax");
            sList.Add("3c:33:00,Helicute,drone,Helicute");
            sList.Add("3c:33:00,StrikerFPV,StrikerFPV,StrikerFPV");
            sList.Add("3c:33:00,AutoBot Eye,camera,Autobot_eye");
            sList.Add("3c:33:00,Tech Toyz,Aerodrone,Aerodrone");
            sList.Add("3c:33:00,Kolibri,Discovery,udirc");
            sList.Add("3c:33:00,Guardzilla,camera,Guardzilla");
            sList.Add("3c:33:00,Goluk,camera,Goluk");
            sList.Add("3c:33:00,Sky Viper,Sky Viper,skyviper");
            sList.Add("3c:33:00,MJX,MJX,MJX_FPV");
            sList.Add("3c:33:00,GPX,sky rider,Sky Rider");
            sList.Add("3e:33:00,Goluk,camera,Goluk");
            sList.Add("4c:0f:c7,Propel,Sky Rider,Propel Sky Rider");
            sList.Add("5c:ff:ff,AUTO-VOX,camera,AUTO-VOX");
            sList.Add("60:60:1f,DJI,Phantom3,phantom3");
            sList.Add("60:60:1f,DJI,Phantom,phantom");
            sList.Add("60:60:1f,DJI,OSMO,OSMO");
            sList.Add("60:60:1f,DJI,spark,Spark-RC");
            sList.Add("60:60:1f,ShotKam,camera,ShotKam");
            sList.Add("60:60:1f,DJI,Mavic,mavic");
            sList.Add("60:60:1f,DJI,Spark,Spark");
            sList.Add("62:60:1f,DJI,Air,Mavic-Air");
            sList.Add("64:60:1f,DJI,Mavic Air,Mavic-Air");
            sList.Add("70:f8:e7,Air Hogs,X-Stream,AirHogs");
            sList.Add("8a:dc:96,3DR,Solo,sololink");
            sList.Add("90:03:b7,Parrot,ArDrone 2.0,ardrone2");
            sList.Add("90:3a:e6,Parrot,Bebop,bebopdrone");
            sList.Add("90:3a:e6,Parrot,Bebop2,bebop2");
            sList.Add("90:3a:e6,Parrot,BeBop,bebop");
            sList.Add("a0:14:3d,Parrot,Bebop,bebop");
            sList.Add("a0:14:3d,Parrot,BeBop2,bebop2");
            sList.Add("a0:14:3d,Parrot,BeBop,bebopdrone");
            sList.Add("a0:14:3d,Parrot,ArDrone,ardrone2");
            sList.Add("a0:14:3d,Parrot,SkyController,SkyController");
            sList.Add("a0:14:3d,Parrot,DISCO,DISCO-");
            sList.Add("a0:9d:c1,Holy Stone,Holy Stone,HolyStone");
            sList.Add("b0:41:1d,GPX,sky rider,Sky Rider");
            sList.Add("b0:41:1d,MJX,MJX Bugs,BUGS-MJX");
            sList.Add("b0:41:1d,Protocol,Dronium Zero,Dronium Zero");
            sList.Add("b0:41:1d,ZeroTech,Dobby,dobby");
            // These rows use a placeholder longer than eight characters in the prefix field, so
            // they never match in the prefix pass. They identify a network by SSID fragment alone,
            // which makes DroneCheck_MODEL treat them as SSID-only matches.
            sList.Add("BSSID_IsNotNeededHere,Mola,X1,nineeagle");
            sList.Add("BSSID_IsNotNeededHere,Skyreo,Skyreo,idrones1");
            sList.Add("BSSID_IsNotNeededHere,Odroid,OdroidC,odroid");
            sList.Add("BSSID_IsNotNeededHere,WonderTech,Voyager,camtech");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,WiFi_AVIN");
            sList.Add("BSSID_IsNotNeededHere,unknown,360 Flight,360 Flight");
            sList.Add("BSSID_IsNotNeededHere,unknown,360 Flight,360-L Flight");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,FPVCam");
            sList.Add("BSSID_IsNotNeededHere,Protocol,Vento,Vento");
            sList.Add("BSSID_IsNotNeededHere,Protocol,Dura,Dura VR");
            sList.Add("BSSID_IsNotNeededHere,Protocol,Slipstream,Slipstream");
            sList.Add("BSSID_IsNotNeededHere,Protocol,Kaptur,Kaptur");
            sList.Add("BSSID_IsNotNeededHere,Level Up,V6Pro,FPV_Level_Up_V6_Pro");
            sList.Add("BSSID_IsNotNeededHere,Vivitar,Skyview,Vivitar Sky Eye");
            sList.Add("BSSID_IsNotNeededHere,DroneX,unknown,WIFI-UFO");
            sList.Add("BSSID_IsNotNeededHere,Walkera,QRX800,QRX800");
            sList.Add("BSSID_IsNotNeededHere,JJRC,drone,JJRC");
            sList.Add("BSSID_IsNotNeededHere,Skydio,drone,Skydio");
            sList.Add("BSSID_IsNotNeededHere,Walkera,Starlight,VITUS");
            sList.Add("BSSID_IsNotNeededHere,Walkera,QRX350,QRX350");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,WIFIAV");
            sList.Add("BSSID_IsNotNeededHere,TOMTOM,camera,BANDIT");
            sList.Add("BSSID_IsNotNeededHere,EKEN,camera,iCam");
            sList.Add("BSSID_IsNotNeededHere,Victure,camera,ActionCam");
            sList.Add("BSSID_IsNotNeededHere,KitVision,camera,Escape HD5W");
            sList.Add("BSSID_IsNotNeededHere,SpyTec,camera,SJ4000WIFI");
            sList.Add("BSSID_IsNotNeededHere,Intova,camera,INTOVA");
            sList.Add("BSSID_IsNotNeededHere,AKASO,camera,AKASO");
            sList.Add("BSSID_IsNotNeededHere,Nexgadget,camera,SportsDV");
            sList.Add("BSSID_IsNotNeededHere,Polaroid,camera,CUBE");
            sList.Add("BSSID_IsNotNeededHere,Nikon,camera,KM360");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,FPV_WIFI");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,FPV WiFi");
            sList.Add("BSSID_IsNotNeededHere,Parrot,Mambo,Mambo");
            sList.Add("BSSID_IsNotNeededHere,Kolibri,unknown,Kolibri-FPV");
            sList.Add("BSSID_IsNotNeededHere,Protocol,Corsa,Corsa VR");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,FPV-WiFi");
            sList.Add("BSSID_IsNotNeededHere,vYou,camera,vYou_DDPai");
            sList.Add("BSSID_IsNotNeededHere,GoPro,GoPro 4,cgo4");
            sList.Add("BSSID_IsNotNeededHere,Yuneec,Typhoon Q500,sr24");
            sList.Add("BSSID_IsNotNeededHere,unknown,WiFi Drone,WiFiUFO");
            sList.Add("BSSID_IsNotNeededHere,mxzdy,camera,WIFI AVIN");
            sList.Add("BSSID_IsNotNeededHere,unknown,360 Flight,360-M Flight");
            sList.Add("BSSID_IsNotNeededHere,SJ4000,SJ4000,Sports Cam");
            sList.Add("BSSID_IsNotNeededHere,SJ4000,SJ4000,Sports_Cam");
            sList.Add("BSSID_IsNotNeededHere,Autel Robotics,X-Star,X-STAR");
            sList.Add("BSSID_IsNotNeededHere,Shenzhen,CTW-028,ToyRevo");
            sList.Add("BSSID_IsNotNeededHere,GoPro,GoPro 1,cgo1");
            sList.Add("BSSID_IsNotNeededHere,Byrobot,petrone,petrone");
            sList.Add("BSSID_IsNotNeededHere,SenseFly,Albris,EX-01");
            sList.Add("BSSID_IsNotNeededHere,BLINK,camera,Blink-");
            sList.Add("BSSID_IsNotNeededHere,unknown,Wifi Drone,WiFiDrone");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,WiFiFPV");
            sList.Add("BSSID_IsNotNeededHere,unknown,camera,WiFi FPV");
            sList.Add("c0:21:0d,ROAV,camera,Roav_DashCam");
            sList.Add("d4:d9:19,oxblue,camera,oxblue");
            sList.Add("d4:d9:19,GoPro,camera,GoPro");
            sList.Add("d4:d9:19,GoPro,gopro,gopro");
            sList.Add("d8:96:85,oxblue,camera,oxblue");
            sList.Add("d8:96:85,gopro,gopro,gopro");
            sList.Add("e0:b6:f5,Yuneec,Breeze,Breeze");
            sList.Add("e0:b9:4d,GPX,Sky Rider,Sky Rider");
            sList.Add("e0:b9:4d,Autel Robotics,EVO,TerraCopter_EVO");
            sList.Add("e0:b9:4d,Sky Eye,Drone,SkyEye");
            sList.Add("e0:b9:4d,Propel,Propel HD Video Drone,Propel HD Video");
            sList.Add("e0:b9:4d,Apple,iDrone,iDrone");
            sList.Add("e0:b9:4d,Propel,Propel Sky Master,Propel Sky Master");
            sList.Add("e0:b9:4d,Quadrone,Quadrone Hybrid,Quadrone Hybrid");
            sList.Add("e0:b9:4d,Quadrone,Quadrone Hylander,Quadrone Hylander");
            sList.Add("e0:b9:4d,Protocol,Galileo Stealth,Galileo Stealth");
            sList.Add("e0:b9:4d,HelicMax,drone,HelicMax");
            sList.Add("e0:b9:4d,RV-Eye,camera,RV-Eye");
            sList.Add("e0:b9:4d,Sky Viper,Sky Viper Pro,SKYVIPERPRO");
            sList.Add("e0:b9:4d,Sky Viper,Sky Viper,SKYVIPER");
            sList.Add("e0:b9:4d,BOYO,camera,BOYOCAM");
            sList.Add("e0:b9:4d,AUTO-VOX,camera,AUTO-VOX");
            sList.Add("e0:b9:4d,AUDI,camera,AUDIUTR");
            sList.Add("e0:b9:4d,Air Hogs,AirHog,AirHogs");
            sList.Add("e0:b9:4d,Sky-Drones,Skydrones X15,Skydrones X15");
            sList.Add("e0:b9:4d,EHang,EHang Drone,EHang");
            sList.Add("e0:b9:4d,Quadrone,Call of Duty Drone,CALL OF DUTY");
            sList.Add("e0:b9:4d,unknown,camera,RS-3250");
            sList.Add("e0:b9:4d,Goluk,camera,Goluk");
            sList.Add("e0:b9:4d,Guardzilla,camera,Guardzilla");
            sList.Add("e0:b9:4d,Holy Stone,Holy Stone,HolyStone");
            sList.Add("e0:b9:4d,Tech Toyz,Aerodrone,Aerodrone");
            sList.Add("e0:b9:4d,Kolibri,Discovery,udirc");
            sList.Add("e0:b9:4d,Air Hogs,DR1 Race drone,DR1_RACE_DRONE");
            sList.Add("e0:b9:4d,Protocol,Dronium III,Dronium III");
            sList.Add("e0:b9:4d,Promark,P70-VR Drone,P70-VR");
            sList.Add("e0:b9:4d,unknown,unknown,droneview");
            sList.Add("e2:b9:4d,Goluk,camera,Goluk");
            sList.Add("e4:12:18,Xiro,Xplorer,UG3300EN");
            sList.Add("e4:12:18,Xiro,Xplorer,Xplorer");
            sList.Add("e8:ab:fa,unknown,camera,IPCAM");
            sList.Add("e8:ab:fa,unknown,unknown,droneview");
            sList.Add("e8:ab:fa,MJX,MJX C4005,MJX C4005");
            sList.Add("e8:ab:fa,MJX,MJX,MJX_H_C4005");
            sList.Add("e8:ab:fa,BOYO,camera,BOYOCAM");
            sList.Add("ec:3d:fd,KPT,drone,KPT");
            sList.Add("ec:3d:fd,AUTO-VOX,camera,AUTO-VOX");
            sList.Add("ec:3d:fd,Protocol,Dronium 3X,Dronium 3X");
            sList.Add("ec:3d:fd,Promark,Promark drone,PROMARK");
            sList.Add("ec:3d:fd,MJX,MJX C4005,MJX_H_C4005");
            sList.Add("ec:3d:fd,Sky Viper,Sky Viper,skyviper");
            sList.Add("ec:3d:fd,Propel,Propel HD Video Drone,Propel HD Video");
            sList.Add("ec:3d:fd,GPX,sky rider,Sky Rider Vox");
            sList.Add("ec:3d:fd,GPX,sky rider,sky rider breeze");
            sList.Add("ec:3d:fd,Tech Toyz,Aerodrone,Aerodrone");
            sList.Add("ec:3d:fd,DDPai,camera,DDPai");
            sList.Add("ec:3d:fd,HelicMax,drone,HelicMax");
            sList.Add("ec:3d:fd,World Tech Toys,Venom,VenomFPV");
            sList.Add("ec:3d:fd,Propel,Quantum,Propel Quantum");
            sList.Add("ec:3d:fd,Propel,Propel Tilt,Propel Tilt");
            // The placeholder in the fragment field appears in no ordinary SSID. This row
            // therefore matches by BSSID prefix alone, and DroneCheck_MODEL handles it through its
            // prefix-only branch.
            sList.Add("f6:dd:9e,GoPro,gopro,SSID_IsNotNeededHere");
            sList.Add("f6:dd:9e,GoPro,Hero5,JWsession");

            _droneList = sList;
        }

        //Notification List
        public ArrayList notList
        {
            get
            {
                return _notList;
            }
            set
            {
                _notList = value;
            }
        }

        /// <summary>
        /// The method mirrors GetDroneList for the suppression list. It makes the same service call
        /// with a different operation name, splits the reply on '*' and drops empty rows, and falls
        /// back to HardNotList on a "false" reply or on any exception. It sets _bnotlist directly
        /// rather than through a property.
        /// </summary>
        public void GetNotList()
        {
            try
            {
                Log.Debug(logTag, "GetNotList");
                ArrayList sList = new ArrayList();
                string reply = "";

                string[] oParam = { "NotListString", _app.mDeviceId, _app.versionName };
                reply = _app.WS_string(oParam).ToString();

                if (reply != "false")
                {
                    char[] delimiterChars = { '*' };

                    string[] words = reply.Split(delimiterChars);

                    sList.Clear();

                    foreach (string s in words)
                    {
                        if (s != "")
                        {
                            sList.Add(s);
                        }
                    }
                    // The parsed rows replace the whole suppression list. Rows are not checked
                    // here for the "ssidFragment,prefix" shape; compare assumes that each row has
                    // at least two comma-separated fields.
                    _notList = sList;
                    _bnotlist = true;
                }
                else
                {
                    HardNotList();
                    _bnotlist = false;
                }

            }
            catch (Exception er)
            {
                Log.Debug(logTag, "GetNotList error {0}", er.Message.ToString());
                _app.WriteError(er.Message.ToString(), "GetNotList");
                _bnotlist = false;
                HardNotList();
            }
        }

        /// <summary>
        /// The method installs the built-in suppression rows in the form "ssidFragment,prefix". An
        /// SSID fragment appears once for each prefix it applies to, so one name can suppress
        /// networks under several prefixes.
        /// </summary>
        public void HardNotList()
        {
            ArrayList sList = new ArrayList();
            // Field 0 is matched as a lowercase substring of the SSID, and field 1 is compared
            // with the first eight BSSID characters, lowercased. For example, the row
            // "vacuum,aa:bb:cc" suppresses the SSID "MyVacuum-2" when its BSSID starts with
            // "aa:bb:cc".
            sList.Add("#sparklehouse_2.4ghz,30:b5:c2");
            sList.Add("AIP MDS,28:f3:66");
            sList.Add("Sams Spark,f0:ab:54");
            sList.Add("AqDim,3c:33:00");
            sList.Add("AquaLed,3c:33:00");
            sList.Add("ASUS,28:6c:07");
            sList.Add("ATT216,9c:3d:cf");
            sList.Add("B-LINK,3c:33:00");
            sList.Add("B-LINK,28:f3:66");
            sList.Add("B-LINK,ac:a2:13");
            sList.Add("B-LINK,e0:b9:4d");
            sList.Add("B-LINK,ec:3d:fd");
            sList.Add("Blood_REG28f3662b4ea5,28:f3:66");
            sList.Add("BudgetHotelPLDT,ac:a2:13");
            sList.Add("coffee,28:6c:07");
            sList.Add("Coolbreeze,00:26:f2");
            sList.Add("Coral Roc Motel A,00:03:7f");
            sList.Add("DB_Audi,28:f3:66");
            sList.Add("DDPai,20:f4:1b");
            sList.Add("DDPai,3c:33:00");
            sList.Add("Diesel,a0:14:3d");
            sList.Add("Dora the Internet Explorer,18:b8:1f");
            sList.Add("VR_HX,28:f3:66");
            sList.Add("DVR-HX,28:f3:66");
            sList.Add("XPLORER,00:26:b4");
            sList.Add("averyspark,c4:49:bb");
            sList.Add("GuideSpark,00:e1:6d");
            sList.Add("HarleyDavidsonDrew,d8:96:85");
            sList.Add("helix25,84:d4:7e");
            sList.Add("helix25,f0:5c:19");
            sList.Add("helix25,04:bd:88");
            sList.Add("IFIT,20:f4:1b");
            sList.Add("IFIT,3c:33:00");
            sList.Add("IFIT,ac:a2:13");
            sList.Add("IFIT,28:f3:66");
            sList.Add("Robins Spark,c4:49:bb");
            sList.Add("Brennan,00:03:7f");
            sList.Add("CaseysSpark,f0:ab:54");
            sList.Add("Linksys,60:60:1f");
            sList.Add("livebox,b8:26:6c");
            sList.Add("Lowes,5c:0e:8b");
            sList.Add("LVGOPRO,d6:d9:19");
            sList.Add("MOBLVD,5c:0e:8b");
            sList.Add("MrSparklesCar,d0:5b:a8");
            sList.Add("Taylor Spark,f0:ab:54");
            sList.Add("NETGEAR,9c:3d:cf");
            sList.Add("netgear,00:22:3f");
            sList.Add("netgear,44:94:fc");
            sList.Add("felix13,5c:0e:8b");
            sList.Add("OURLINK,00:e0:4c");
            sList.Add("Phantom_629925,60:60:1f");
            sList.Add("Private,00:03:7f");
            sList.Add("rjjrjg14,5c:0e:8b");
            sList.Add("rockrobo-vacuum,28:6c:07");
            sList.Add("SeaBreeze,10:05:01");
            sList.Add("SecureWLAN,5c:0e:8b");
            sList.Add("SentinelFM,e8:18:63");
            sList.Add("Morgan Spark,f0:ab:54");
            sList.Add("Smartdoorbell,20:f4:1b");
            sList.Add("Smartdoorbell,3c:33:00");
            sList.Add("Soundcraft Ui16,28:f3:66");
            sList.Add("SparkWireless,00:30:44");
            sList.Add("str241xipv,5c:0e:8b");
            sList.Add("Striker70,e0:22:04");
            sList.Add("Subspark17,c4:49:bb");
            sList.Add("tanaspark,78:61:7c");
            sList.Add("Telekom_FON,ac:cf:85");
            sList.Add("TELUS0302_2GEXT,9c:3d:cf");
            sList.Add("Quinns Spark,f0:ab:54");
            sList.Add("vacuum,28:6c:07");
            sList.Add("Verizon,00:03:7f");
            sList.Add("verizon,00:15:ff");
            sList.Add("verizon,54:ab:3a");
            sList.Add("Wifi-Repeater,e8:ab:fa");
            sList.Add("WiFiSPARK HotSpot,00:13:49");
            sList.Add("X-Link,28:f3:66");
            sList.Add("XTN,70:f8:e7");
            sList.Add("YICarCam,10:a4:be");
            sList.Add("YICarCam,58:70:c6");
            sList.Add("YICarCam,14:6b:9c");
            sList.Add("YIRaptor,14:6b:9c");
            sList.Add("zhimi-airpurifier,28:6c:07");
            sList.Add("ZMD_SAP,c0:21:0d");

            _notList = sList;
        }

        //Notification List
        public ArrayList appNotList
        {
            get
            {
                return _appNotList;
            }
            set
            {
                _appNotList = value;
            }
        }

        private string _newSSID;
        /// <summary>
        /// This must hold the current network's SSID before newBSSID is assigned. That assignment
        /// runs compare at once, and compare reads this value without a null check.
        /// </summary>
        public string newSSID
        {
            get { return _newSSID; }
            set
            {
                _newSSID = value;
            }
        }

        private string _newBSSID;
        /// <summary>
        /// Assigning this runs the whole classification synchronously, so the results are ready as
        /// soon as the assignment returns. compare takes the first eight characters, so a null
        /// BSSID or one shorter than eight characters throws inside compare's try, and bdronecheck
        /// ends up false.
        /// </summary>
        public string newBSSID
        {
            get { return _newBSSID; }
            set
            {
                _newBSSID = value;
                compare();
            }
        }

        /// <summary>
        /// This holds compare's verdict for the last network set. It is true only when a single row
        /// matched both prefix and SSID, or when DroneCheck_MODEL returned a make*model string
        /// rather than one of its keywords.
        /// </summary>
        private bool _bdronecheck;

        public bool bdronecheck
        {
            get { return _bdronecheck; }
            set
            {
                _bdronecheck = value;
            }
        }

        private string _signal;

        public string signal
        {
            get { return _signal; }
            set
            {
                _signal = value;
            }
        }

        private string _bearing;

        public string bearing
        {
            get { return _bearing; }
            set
            {
                _bearing = value;
            }
        }

        /// <summary>
        /// The two flags are shared between compare and DroneCheck_MODEL. compare resets them at
        /// the start of each run and sets them while scanning the drone list, so DroneCheck_MODEL
        /// is only meaningful when called from compare.
        /// </summary>
        bool bssidMatch = false;
        bool ssidMatch = false;

        /// <summary>
        /// The method runs three stages in order. It first checks the pairs already rejected. It
        /// then checks the suppression list, which also caches a pair that matches it. Networks
        /// that pass both are matched against the drone list, first by prefix and SSID together,
        /// then by SSID alone, and a partial match is graded by DroneCheck_MODEL. Any network not
        /// judged a drone is appended to appNotList, so the next compare of that network stops at
        /// the first stage.
        /// </summary>
        public void compare()
        {
            try
            {
                // bnot stays true while the network is still a candidate. Either suppression stage
                // sets it to false, which skips all drone matching below.
                bool bnot = true;
                bssidMatch = false;
                ssidMatch = false;
                // This flag is set when a single row matched both the BSSID prefix and the SSID
                // fragment. That is the strongest evidence, and it makes the network a drone
                // without calling DroneCheck_MODEL.
                bool bssidssidmatch = false;
                // For a BSSID such as "AA:BB:CC:DD:EE:FF", the prefix is "AA:BB:CC", the first
                // three colon-separated octets. It is lowercased at each comparison.
                string bssidPrefix = newBSSID.Substring(0, 8);


                //Suspect notification filter
                if (appNotList.Count > 0)
                {
                    // Each cached row is matched by the whole BSSID, ignoring case, and by the
                    // SSID containing the stored SSID. The loop stops at the first hit, because
                    // one hit is enough to suppress the network.
                    foreach (string s in appNotList)
                    {
                        char[] delimiterChars = { ',' };
                        string[] values = s.Split(delimiterChars);

                        if(newBSSID.ToLower() == values[1].ToLower() && newSSID.ToLower().Contains(values[0].ToLower()))
                        {
                            bnot = false;
                            break;
                        }
                    }
                }

                //global block for false positives
                if (notList.Count > 0)
                {
                    
                    // The suppression list is skipped when the cache already suppressed the
                    // network, so a network that is already cached is not added to appNotList a
                    // second time at this point.
                    if (bnot)
                    {
                        foreach (string s in notList)
                        {
                            char[] delimiterChars = { ',' };
                            string[] values = s.Split(delimiterChars);

                            // This stage uses only the BSSID prefix, so one row can suppress every
                            // network under that prefix whose SSID contains the fragment.
                            if (newBSSID.Substring(0, 8).ToLower() == values[1].ToLower()
                                && newSSID.ToLower().Contains(values[0].ToLower()))
                            {
                                bnot = false;
                                // The loop has no break. Every suppression row that matches
                                // appends another copy of the pair to appNotList.
                                appNotList.Add(newSSID + "," + newBSSID);
                            }

                        }
                    }
                }

                if (bnot)
                {

                    //clear flags and variables
                    dronemodelname = "";
                    // Make and model are cleared so that a network matching no row does not carry
                    // over the names reported for the previous network.
                    dronemake = "";

                    if (droneList.Count > 0)
                    {

                        // This is the prefix pass. A row whose prefix equals the BSSID prefix
                        // records make and model, until a combined prefix-and-SSID match has been
                        // found. After a combined match, only later combined matches can overwrite
                        // it. If no row matches both, the last row matching the prefix alone is
                        // reported.
                        foreach (string s in droneList)
                        {
                            if (s != "")
                            {


                                char[] delimiterChars = { ',' };
                                string[] values = s.Split(delimiterChars);

                                // Rows with fewer than four comma-separated fields are skipped,
                                // and any fields beyond the fourth are ignored.
                                if (values.Length >= 4)
                                {
                                    //fix bebop2
                                    if (values[3].ToLower() == "bebop2")
                                    {
                                        values[3] = "bebop2";
                                    }

                                    //get the bssid list segments first
                                    
                                    string valuestring = values[0].ToLower();

                                    if (bssidPrefix.ToLower() == valuestring)
                                    {
                                        if (!bssidssidmatch)
                                        {
                                            dronemodelname = values[2];
                                            dronemake = values[1];
                                            bssidMatch = true;
                                        }

                                        // The guard on an empty fragment matters because every
                                        // string contains the empty string, so an empty field 3
                                        // would otherwise match any SSID. A fragment longer than
                                        // the SSID cannot be contained in it, so that check only
                                        // saves the search.
                                        if (newSSID.Length >= values[3].Length && values[3].Length != 0)
                                        {

                                            if (newSSID.ToLower().Contains(values[3].ToLower()))
                                            {
                                                dronemodelname = values[2];
                                                dronemake = values[1];
                                                ssidMatch = true;
                                                bssidssidmatch = true;
                                            }
                                        }
                                    }
                                }
                            }




                        }

                        //SSID ONLY
                        if (!bssidssidmatch)
                        {
                            // This pass runs only when no row matched both prefix and SSID. It
                            // ignores prefixes and scans every row, and the last row whose
                            // fragment occurs in the SSID overwrites make and model, including
                            // values that a prefix-only match set earlier. For example, with BSSID
                            // prefix "aa:bb:cc" in one row and SSID fragment "abc" in another,
                            // both bssidMatch and ssidMatch end true, from different rows.
                            foreach (string s in droneList)
                            {
                                if (s != "")
                                {
                                    char[] delimiterChars = { ',' };
                                    string[] values = s.Split(delimiterChars);

                                    if (values.Length >= 4)
                                    {
                                        if (newSSID.Length >= values[3].Length && values[3].Length != 0)
                                        {
                                            if (newSSID.ToLower().Contains(values[3].ToLower()))
                                            {
                                                dronemodelname = values[2];
                                                dronemake = values[1];
                                                ssidMatch = true;
                                            }
                                        }
                                    }

                                }



                            }
                        }

                        //detetmine if drone
                        string strmake = "";

                        if (bssidMatch || ssidMatch)
                        {
                            if (bssidssidmatch)
                            {
                                // A combined match in one row marks the network a drone straight
                                // away, and DroneCheck_MODEL is not consulted.
                                bdronecheck = true;
                            }
                            else
                            {
                                // DroneCheck_MODEL returns "false", "possible", "suspect", "fail"
                                // or a "make*model" string, and the result is lowercased before it
                                // is compared. Only the make*model result sets bdronecheck to
                                // true. "possible" and "suspect" count as not a drone, so those
                                // networks are also cached in appNotList.
                                strmake = DroneCheck_MODEL().ToLower();


                                if (strmake != "fail")
                                {
                                    if (strmake == "possible")
                                    {
                                        bdronecheck = false;
                                    }
                                    else if (strmake == "suspect")
                                    {
                                        bdronecheck = false;
                                    }
                                    else if (strmake == "false")
                                    {
                                        bdronecheck = false;
                                    }
                                    else
                                    {
                                        bdronecheck = true;
                                    }
                                }
                                else
                                {
                                    bdronecheck = false;
                                }
                            }

                        }
                        else
                        {
                            // no row matched: not a drone, whatever the network before it was
                            bdronecheck = false;
                        }

                    }
                    else
                    {
                        // An empty drone list means that no network can be classified as a drone.
                        bdronecheck = false;
                    }


                    if(!bdronecheck)
                    {
                        // Only networks judged not a drone are cached, so each drone sighting is
                        // evaluated again on its next compare. A network that left through the
                        // catch is not cached either, because this line is never reached.
                        appNotList.Add(newSSID + "," + newBSSID);
                    }


                }
                else
                {
                    // A network rejected by either suppression stage ends here. It is already
                    // present in appNotList from one of those stages.
                    bdronecheck = false;
                }

            }
            catch (Exception error)
            {
                // Any exception, such as a BSSID shorter than eight characters or a malformed
                // suppression row, leaves the network marked as not a drone and records the
                // message through WriteError.
                Log.Debug(logTag, "compare error {0}", error.Message);
                _app.WriteError(error.Message, "compare");
                bdronecheck = false;
            }
        }

        string _dronemodelname;

        /// <summary>
        /// compare sets this value from field 2 of the matched row. DroneCheck_MODEL may replace it
        /// with the SSID when the row names its model "unknown".
        /// </summary>
        public string dronemodelname
        {
            get { return _dronemodelname; }
            set
            {
                _dronemodelname = value;
            }
        }

        string _dronemake;

        public string dronemake
        {
            get { return _dronemake; }
            set
            {
                _dronemake = value;
            }
        }

        /// <summary>
        /// This grades a partial match using the flags that compare just set; compare calls it only
        /// when no single row matched both prefix and SSID. When both flags are true, the prefix
        /// and the SSID matched different rows. The method returns a keyword that rejects the
        /// network, or "make*model" to accept it. Any exception returns "fail".
        /// </summary>
        string DroneCheck_MODEL()
        {
            try
            {
                if (bssidMatch && ssidMatch)
                {
                    //these are not drones but share DJI bssid
                    if (newBSSID.Substring(0, 8) != "60:60:1f" && newSSID.ToLower().Contains("spark")) { return "false"; }
                    if (newBSSID.Substring(0, 8) != "60:60:1f" && newSSID.ToLower().Contains("osmo")) { return "false"; }

                }
                else if (bssidMatch && !ssidMatch)
                {
                    // In the prefix-only branch, a BSSID under either of the first two listed
                    // prefixes is rejected as "false". Any other prefix, except the one hard-coded
                    // in the next test, is downgraded to "possible". A BSSID under that hard-coded
                    // prefix falls through and is accepted as make*model.
                    if (newBSSID.Substring(0, 8).ToLower() == "8a:dc:96"
                    || newBSSID.Substring(0, 8).ToLower() == "20:f4:1b" || newBSSID.Substring(1, 8).ToLower() == "")
                    {
                        return "false";
                    }
                    else if (!(newBSSID.Substring(0, 8).ToLower() == "60:60:1f"))
                    {
                        return "possible";
                    }
                }
                else if (!(bssidMatch) && ssidMatch)
                {


                    // In the SSID-only branch, an SSID containing any of the generic fragments in
                    // either this test or the nested test falls through and is accepted. Any other
                    // SSID-only match is "suspect", or "false" if it contains "spark". For
                    // example, "my wifi fpv 01" is accepted, and "camabc" matched through the
                    // fragment "abc" returns "suspect".
                    if (!newSSID.ToLower().Contains("wifidrone") && !newSSID.ToLower().Contains("wififpv")
                        && !newSSID.ToLower().Contains("wifiufo") && !newSSID.ToLower().Contains("wifi_fpv")
                        && !newSSID.ToLower().Contains("venomfpv") && !newSSID.ToLower().Contains("wifi fpv"))
                    {
                        //previous exclusions 1-16-2018
                        if (!newSSID.ToLower().Contains("360 flight") && !newSSID.ToLower().Contains("360-l flight")
                        && !newSSID.ToLower().Contains("360-m flight") && !newSSID.ToLower().Contains("wifi avin")
                        && !newSSID.ToLower().Contains("wifi_avin"))
                        {
                            //Stop these
                            if (newSSID.ToLower().Contains("spark"))
                            {
                                return "false";
                            }
                            return "suspect";
                        }
                    }
                }

                //bad ssid fix
                if (dronemodelname.ToLower() == "unknown"
                    || dronemodelname.ToLower() == "unkown_ssid"
                    || dronemodelname.ToLower() == "unkown_bssid")
                {
                    // When the row names its model "unknown", the SSID is reported as the model,
                    // so the caller shows something that identifies the network.
                    dronemodelname = newSSID;
                }
                // Make and model are joined with '*'. For the make "unknown" and the SSID
                // "FPV_WIFI_1234" the result is "unknown*FPV_WIFI_1234". compare only checks that
                // this string is not one of its keywords.
                return dronemake + "*" + dronemodelname;
            }
            catch (Exception error)
            {
                // After a failure, compare receives "fail" and treats the network as not a drone.
                Log.Debug(logTag, "DroneCheck_MODEL error {0}", error.Message);
                _app.WriteError(error.Message, "DroneCheck_MODEL");
                return "fail";
            }
        }


        /// <summary>
        /// The method sends one alert. The operation name goes in plain text, and each value,
        /// including the device id from the app object, is encrypted separately with EncryptString.
        /// The method returns WS_bool's result. Any exception, including one thrown during
        /// encryption, is recorded through WriteError and returns false.
        /// </summary>
        public bool Write_SQL(string bssid, string ssid, string string_signal
            , string string_lat, string string_lon, string string_bearing
            , string string_version, string string_accuracy)
        {
            try
            {
                Log.Debug(logTag, "Write_SQL");

                // The receiving operation reads the parameters by position: bssid, ssid, signal,
                // latitude, longitude, bearing, device id, version, accuracy. Reordering these
                // entries would misfile every value.
                string[] oParam = {"WriteAlert",
                    _app.EncryptString(bssid), 
                    _app.EncryptString(ssid), 
                    _app.EncryptString(string_signal), 
                    _app.EncryptString(string_lat), 
                    _app.EncryptString(string_lon), 
                    _app.EncryptString(string_bearing), 
                    _app.EncryptString( _app.mDeviceId), 
                    _app.EncryptString(string_version),
                    _app.EncryptString(string_accuracy) };

                return _app.WS_bool(oParam);
            }
            catch (Exception er)
            {
                _app.WriteError(er.Message.ToString(), "Write_SQL");
                return false;
            }
        }

        /// <summary>
        /// The method builds exactly the same nine encrypted values in the same order as Write_SQL
        /// and differs only in the operation name it sends, so both must change together when the
        /// parameter layout changes.
        /// </summary>
        public bool WriteAll_SQL(string bssid, string ssid, string string_signal
            , string string_lat, string string_lon, string string_bearing
            , string string_version, string string_accuracy)
        {
            try
            {
                Log.Debug(logTag, "WriteAll_SQL");

                string[] oParam = {"CatchAll",
                    _app.EncryptString(bssid),
                    _app.EncryptString(ssid),
                    _app.EncryptString(string_signal),
                    _app.EncryptString(string_lat),
                    _app.EncryptString(string_lon),
                    _app.EncryptString(string_bearing),
                    _app.EncryptString( _app.mDeviceId),
                    _app.EncryptString(string_version),
                    _app.EncryptString(string_accuracy) };

                return _app.WS_bool(oParam);
            }
            catch (Exception er)
            {
                // Unlike the other methods here, failures in this method and in Write_SQL go only
                // to WriteError, with no Log.Debug line, before false is returned.
                _app.WriteError(er.Message.ToString(), "WriteAll_SQL");
                return false;
            }
        }
    }
}
