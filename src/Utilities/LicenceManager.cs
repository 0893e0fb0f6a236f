/*
 * Validates a per-program binary licence file once, when the single shared instance is built, and
 * caches the result. Initialize reads the file beside the assembly and fails if the clock is
 * before its stored limit date, past its expiry date, or its process id differs. UpdateLatestDate
 * rewrites the limit date forward to now; both readers share one record layout and a
 * 1000000-second date offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Serilog;

namespace SmartMediaPlayer.Utilities
{
    class LicenceManager
    {
        static LicenceManager _instance = null;
        int ProcessId { get; set; }
        int MacaddressCount { get; set; }
        bool ValidLicence { get; set; }
        DateTime LicenseDate { get; set; }
        DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private LicenceManager(ProcessId id)
        {
            ProcessId = (int)id;
            MacaddressCount = 0;
            ValidLicence = false;
            // Stays one day before construction unless the expiry check passes, since Initialize
            // sets it only after that check.
            LicenseDate = DateTime.Now.AddDays(-1);
            ValidLicence = Initialize();
        }
        /// <summary>
        /// The id is used only on the first call; later calls return the existing instance whatever
        /// id they pass.
        /// </summary>
        public static LicenceManager GetInstance(ProcessId id)
        {
            if (_instance == null)
            {
                _instance = new LicenceManager(id);
            }
            return _instance;
        }
        public bool CheckLicence()
        {
            return ValidLicence;
        }
        public bool IsMacaddress()
        {
            return MacaddressCount > 0;
        }
        public DateTime GetLicenseDate()
        {
            return LicenseDate;
        }
        /// <summary>
        /// Any failure, including a missing file, is discarded, so the caller cannot tell whether
        /// the file changed.
        /// </summary>
        public void UpdateLatestDate()
        {
            try
            {
                UpdateLatestDateMain();
            }
            catch (Exception)
            {
            }             
        }
        bool Initialize()
        {
            try
            {
                    string path = GetLicenceFilePath();

                    Int64 limitDate = 0;
                    Int64 outputDate = 0;
                    int pid = 0;
                    List<byte> address = new List<byte>();                    
                    // Layout: two Int64 dates, Int32 process id, Int32 reserved, Int32 entry
                    // count, then 12 bytes per entry.
                    using (BinaryReader br = new BinaryReader(File.Open(path, FileMode.Open)))
                    {
                        // Stored dates are 1000000 seconds below the real value, and
                        // UpdateLatestDateMain subtracts that amount when writing.
                        limitDate = br.ReadInt64()+1000000;
                        outputDate = br.ReadInt64()+1000000;
                        pid = br.ReadInt32();
                        br.ReadInt32(); //reserved
                        MacaddressCount = br.ReadInt32();
                        for (int i = 0; i < MacaddressCount * 12; i++)
                        {
                            // Each byte has 0x0F subtracted with wraparound, e.g. 0x05 becomes
                            // 0xF6.
                            address.Add((byte)((byte)br.ReadByte() - 0x0F));
                        }
                    }

                    // The converted time is shifted nine hours; ToUnixTime removes the same nine
                    // hours, so the pair round-trips.
                    DateTime dLimitDate = FromUnixTime(limitDate).AddHours(9);
                    if (DateTime.Now < dLimitDate)
                    {
                        Log.Error("licence : nothing_1");
                        return false;
                    }

                    DateTime dOutputDate = FromUnixTime(outputDate).AddHours(9);
                    if (dOutputDate < DateTime.Now)
                    {
                        Log.Error("licence : nothing_2");
                        return false;
                    }
                    LicenseDate = dOutputDate;

                    if (pid != ProcessId)
                    {
                        Log.Error("licence : nothing_3");
                        return false;
                    }

                    return true;
            }
            catch (Exception)
            {
                // Read errors, a short file and the missing-file exception from GetLicenceFilePath
                // all end here as an invalid licence.
                return false;
            }
        }
        string GetLicenceFilePath()
        {
            // The file name carries the numeric id, e.g. PanoramaTool gives licMain3.dat.
            string path = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), string.Format("licMain{0}.dat", ProcessId)); 
            Log.Debug(path);
            if(!File.Exists(path))
            {
                Log.Error("licence : nothing_0");
                throw new Exception();
            }
            return path;
        }
        DateTime FromUnixTime(long unixTime)
        {
            return UNIX_EPOCH.AddSeconds(unixTime).ToUniversalTime();
        }
        Int64 ToUnixTime(DateTime dt)
        {
            dt = dt.AddHours(-9);
            TimeSpan t = dt - UNIX_EPOCH;
            return (Int64)t.TotalSeconds;
        }
        void UpdateLatestDateMain()
        {
            string path = GetLicenceFilePath();

            Int64 limitDate = 0;
            Int64 outputDate = 0;
            int macAddNum = 0;
            int reserved = 0;
            List<byte> address = new List<byte>();
            using (BinaryReader br = new BinaryReader(File.Open(path, FileMode.Open)))
            {
                limitDate = br.ReadInt64();
                outputDate = br.ReadInt64();
                br.ReadInt32(); //process id
                reserved = br.ReadInt32();
                macAddNum = br.ReadInt32();
                for (int i = 0; i < macAddNum * 12; i++)
                {
                    // Bytes are kept as stored, without the 0x0F adjustment, so they are written
                    // back unchanged.
                    address.Add(br.ReadByte());
                }
            }

            Int64 latestDate = ToUnixTime(DateTime.Now) - 1000000;
            // Never moves the stored date backwards: the file is rewritten only when the stored
            // value is at or before now's.
            if (limitDate > latestDate)
            {
                return;
            }

            // FileMode.Create truncates the file, and the record is rewritten in the same order
            // with this instance's process id.
            using (BinaryWriter br = new BinaryWriter(File.Open(path, FileMode.Create)))
            {
                br.Write(latestDate);
                br.Write(outputDate);
                br.Write(ProcessId);
                br.Write(reserved);
                br.Write(macAddNum);
                foreach (var a in address)
                {
                    br.Write(a);
                }
            }
        }
    }
}
