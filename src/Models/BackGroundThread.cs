/*
 * Searches the network for UPnP devices of one fixed device type and rebuilds a shared list of
 * RowMember rows from those whose friendly name matches. ThreadFunction counts WaitSec down once
 * per second and calls FindBy on every one-second pass once the count reaches zero. FindBy runs
 * the network search before taking dataLock, and then clears and refills mBackGroundList only
 * while holding that lock. Each row holds the host part of the device's presentation URL, a
 * machine number read from its model number, and an Auto or Static flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using UPNPLib;


namespace DalteRix.Models
{
    static class BackGroundThread
    {
        /// <summary>
        /// Set to the current time each time FindBy adds a row, so a search that finds no matching
        /// device leaves it unchanged.
        /// </summary>
        public static DateTime LastBackUpdateTime;
        public static DateTime LastMergeBackListTime;
        public static DateTime LastMasterUpdateTime;
        public static DateTime LastUserChgTime;

        /// <summary>
        /// Loops forever, so the caller must run it on its own thread. With WaitSec at 10, passes
        /// one to ten log a countdown from 10 to 1, and the eleventh pass runs the first search.
        /// From then on every pass searches, then sleeps one second.
        /// </summary>
        public static void ThreadFunction()
        {
            while (true)
            {
                if (WaitSec == 0)
                {
                    FindBy();
                    Log.GetInstance().Out(string.Format("WIndowsAPI Search Done"), Log.Level.Debug);
                }
                else
                {
                    Log.GetInstance().Out(string.Format("FindBy CountDown Last[{0}]Seccond", WaitSec), Log.Level.Debug);
                }
                System.Threading.Thread.Sleep(1000);
                // The guard keeps the unsigned counter from wrapping below zero. Setting WaitSec
                // to a positive value postpones the next search by about that many seconds.
                if (0 < WaitSec)
                {
                    WaitSec--;
                }
            }
        }
        public static void FindBy()
        {
            bool lockTaken = false;
            try
            {
                // Creates the COM object registered under this CLSID by late binding and casts it
                // to UPnPDeviceFinder. Any failure here is caught below and only logged.
                Type finderType = Type.GetTypeFromCLSID(new Guid(0xE2085F28, 0xFEB7, 0x404A, 0xB8, 0xE7, 0xE6, 0x59,
                    0xBD, 0xEA, 0xAA, 0x02));
                UPnPDeviceFinder uPnPDeviceFinder = (UPnPDeviceFinder)Activator.CreateInstance(finderType);

                UPnPDevices devices = uPnPDeviceFinder.FindByType("urn:schemas-upnp-org:device:ATCUDevice:1", 0);

                // When the lock is not obtained within 15 seconds, the list is left as it is.
                System.Threading.Monitor.TryEnter(dataLock, 15000, ref lockTaken);
                if (!lockTaken)
                {
                    return;
                }
                // Clearing happens only after the lock is held. A search that throws before this
                // point keeps the previous list, while a search that finds nothing leaves it
                // empty.
                mBackGroundList.Clear();
                foreach (UPnPDevice device in devices)
                {
                    RowMember row = new RowMember(null);
                    // Only devices whose friendly name contains "LORVEVEX-" or "ATUC" are listed.
                    if ((0 <= device.FriendlyName.IndexOf("LORVEVEX-")) || (0 <= device.FriendlyName.IndexOf("ATUC")))
                    {
                        if (!String.IsNullOrEmpty(device.PresentationURL))
                        {
                            string ip = device.PresentationURL.Replace("http://", "");
                            ip = ip.Split('/')[0];
                            ip = ip.Split(':')[0];

                            bool isAuto = false;
                            string strMachiNo = "---";
                            int intMachiNo = 0;

                            // The machine number is the model number with its ":Auto" or ":Static"
                            // marker removed, so "12:Auto" gives "12" and IsAuto true. With
                            // neither marker, strMachiNo keeps "---".
                            if (0 <= device.ModelNumber.IndexOf(":Auto"))
                            {
                                // UNITはAuto固定モード
                                isAuto = true;
                                strMachiNo = device.ModelNumber.Replace(":Auto", "");
                            }
                            else if (0 <= device.ModelNumber.IndexOf(":Static"))
                            {
                                // UNITはStatic固定モード
                                isAuto = false;
                                strMachiNo = device.ModelNumber.Replace(":Static", "");
                            }
                            else
                            {
                                // はじめからDHCPモードになっていても、
                                // 固定IPされるときにちゃんとデバイス名に印が付くのでこれで正しい
                                isAuto = true;
                            }

                            // A failed parse, including the "---" default, leaves intMachiNo at 0,
                            // so such devices get idNumber 0.
                            int.TryParse(strMachiNo, out intMachiNo);


                            row.Name = device.FriendlyName;
                            row.IpAdr = ip;
                            row.idNumber = intMachiNo;
                            row.IsAuto = isAuto;
                            row.DelCounter = 0;
                            row.IsEditNow = false;
                            mBackGroundList.Add(row);
                            LastBackUpdateTime = System.DateTime.Now;
                        }
                    }
                }
                // lockTaken is cleared before Exit, so the catch block does not try a second
                // release if Exit itself throws.
                if (lockTaken)
                {
                    lockTaken = false;
                    System.Threading.Monitor.Exit(dataLock);
                }
            }
            catch (Exception ex)
            {
                // Releases only a lock this call took. An exception from the device search, which
                // runs before TryEnter, reaches here without the lock.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(dataLock);
                }
                Log.GetInstance().Out(string.Format("FindBy Exception[{0}]", ex.Message), Log.Level.Error);
            }
        }
        public static System.Collections.Generic.List<RowMember> mBackGroundList = new System.Collections.Generic.List<RowMember>();
        public static object dataLock = new object();
        public static uint WaitSec = 10;
    }
}
