// Stand-in for the HidLibrary package and for the presenter's USB receiver, which these machines
// lack. The receiver is plugged in while the environment variable POINTER_RECEIVER names a file
// that exists; each line added to that file is one report from it, its bytes in decimal separated
// by spaces ("14", "0 0 0 0 10"). Removing the file unplugs it. MagicKey's key table lives in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace HidLibrary
{
    public static class HidDevices
    {
        public static IEnumerable<HidDevice> Enumerate(int vendorId, params int[] productIds)
        {
            string file = Environment.GetEnvironmentVariable("POINTER_RECEIVER");
            if (vendorId == 0x0EBC && (productIds.Contains(0x2501) || productIds.Contains(0))
                && !string.IsNullOrEmpty(file) && File.Exists(file))
                yield return new HidDevice(file);
        }
    }

    public class HidDeviceData
    {
        public enum ReadStatus { Success, WaitTimedOut, WaitFail, NoDataRead, ReadError, NotConnected }
    }

    public class HidReport
    {
        public HidReport(int length)
        {
            Data = new byte[length];
        }

        public byte[] Data { get; set; }
        public HidDeviceData.ReadStatus ReadStatus { get; set; }
        public bool Exists { get; set; }

        /// <summary>The report id 0, then Data.</summary>
        public byte[] GetBytes()
        {
            return new byte[] { 0 }.Concat(Data).ToArray();
        }
    }

    public class HidDevice : IDisposable
    {
        private const int ReportLength = 8;
        // The buttons' fixed codes, which are also their factory keys (no modifier).
        private static readonly byte[] factoryKeys = { 0x4B, 0x4E, 0x37, 0x3E, 0x29 };
        private static byte[] savedModifiers = new byte[5];
        private static byte[] savedKeys = (byte[])factoryKeys.Clone();
        private readonly byte[] setModifiers = (byte[])savedModifiers.Clone();
        private readonly byte[] setKeys = (byte[])savedKeys.Clone();
        private readonly BlockingCollection<HidReport> replies = new BlockingCollection<HidReport>();
        private readonly string file;
        private int linesRead;
        private volatile bool open;
        private Timer monitor;

        internal HidDevice(string file)
        {
            this.file = file;
        }

        public event Action Removed;

        public string DevicePath
        {
            get { return @"\\?\hid#vid_0ebc&pid_2501&mi_02#" + file; }
        }

        /// <summary>While on, the file is looked for every 100 ms; once it is gone, Removed is raised.</summary>
        public bool MonitorDeviceEvents
        {
            get { return monitor != null; }
            set
            {
                if (monitor != null) monitor.Dispose();
                monitor = value ? new Timer(CheckPlugged, null, 100, 100) : null;
            }
        }

        /// <summary>The product string in UTF-16, as a receiver sends it; the firmware digit is at index 21.</summary>
        public bool ReadProduct(out byte[] data)
        {
            data = Encoding.Unicode.GetBytes("Presenter Receiver FW7");
            return true;
        }

        /// <summary>Lines already in the file are not reports: reading starts after them.</summary>
        public void OpenDevice()
        {
            linesRead = Lines().Length - 1;
            open = true;
        }

        public void CloseDevice()
        {
            open = false;
        }

        public void Dispose()
        {
            CloseDevice();
            MonitorDeviceEvents = false;
        }

        /// <summary>Hands the next line added to the file to callback, on a background thread.</summary>
        public void ReadReport(Action<HidReport> callback)
        {
            new Thread(() =>
            {
                HidReport report = NextLine();
                if (report != null) callback(report);
            }) { IsBackground = true }.Start();
        }

        /// <summary>The next reply to a READ command, or WaitTimedOut when none comes within a second.</summary>
        public HidReport ReadReport()
        {
            HidReport reply;
            if (replies.TryTake(out reply, 1000)) return reply;
            return new HidReport(ReportLength) { ReadStatus = HidDeviceData.ReadStatus.WaitTimedOut };
        }

        /// <summary>data is the report id, then the report; READ (0xFC) queues one reply a button.</summary>
        public bool Write(byte[] data)
        {
            if (data[1] == 0xFC)
            {
                for (int n = 1; n <= 5; n++)
                {
                    replies.Add(Report(5, (byte)n, factoryKeys[n - 1], savedModifiers[n - 1], savedKeys[n - 1]));
                }
            }
            return true;
        }

        /// <summary>SET (0xFF) records one button's modifier and key, SAVE (0xFE) keeps them, all zero resets.</summary>
        public bool WriteReport(HidReport report)
        {
            byte[] data = report.Data;
            if (data[0] == 0xFF)
            {
                setModifiers[data[2] - 1] = data[4];
                setKeys[data[2] - 1] = data[5];
            }
            else if (data[0] == 0xFE)
            {
                savedModifiers = (byte[])setModifiers.Clone();
                savedKeys = (byte[])setKeys.Clone();
            }
            else if (data.All(b => b == 0))
            {
                savedModifiers = new byte[5];
                savedKeys = (byte[])factoryKeys.Clone();
            }
            return true;
        }

        private static HidReport Report(params byte[] bytes)
        {
            var report = new HidReport(ReportLength) { ReadStatus = HidDeviceData.ReadStatus.Success, Exists = true };
            bytes.CopyTo(report.Data, 0);
            return report;
        }

        private HidReport NextLine()
        {
            while (open)
            {
                try
                {
                    string[] lines = Lines();
                    if (lines.Length - 1 > linesRead)
                    {
                        return Report(lines[linesRead++].Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries)
                            .Take(ReportLength).Select(byte.Parse).ToArray());
                    }
                }
                catch (IOException)
                {
                    // Unplugged: the monitor reports it.
                }
                Thread.Sleep(20);
            }
            return null;
        }

        /// <summary>The file's lines, read while others may append to it or remove it.</summary>
        private string[] Lines()
        {
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return reader.ReadToEnd().Split('\n');
            }
        }

        private void CheckPlugged(object state)
        {
            if (monitor == null || File.Exists(file)) return;
            MonitorDeviceEvents = false;
            if (Removed != null) Removed();
        }
    }
}
