/*
 * Collects port names for display. Refresh queries Windows through WMI for serial ports and USB
 * devices and stores the combined list, and GetPortDescription looks up a port's text in it.
 * Serial entries come first, sorted by name, in the form "NAME: DeviceID", followed by the raw USB
 * device IDs. A failed WMI query gives an empty part instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace DMCPorts
{
    public class PortList
    {
        public List<string> _portList { get; set; }

        public PortList()
        {
            // Stays null until Refresh runs; until then GetPortDescription returns "".
            _portList = null;
        }

        public void Refresh()
        {
            List<string> portList = null;
            GetPortList(out portList);
            _portList = portList;
        }

        private void GetPortList(out List<string> portList)
        {
            List<string> snapiList;
            GetSnapiList(out snapiList);
            GetSerialPortList(out portList);
            portList.AddRange(snapiList);
        }

        private void GetSerialPortList(out List<string> serialPortList)
        {
            serialPortList = new List<string>();
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM WIN32_SerialPort"))
                {
                    var ports = searcher.Get().Cast<ManagementBaseObject>().ToList().Select(p => p["DeviceID"].ToString());
                    // Each port name gets the first WMI DeviceID that contains it; when none does,
                    // the entry ends in ": " with nothing after it.
                    var comportList = SerialPort.GetPortNames().OrderBy(n => n).Select(n => n + ": " + ports.FirstOrDefault(s => s.Contains(n))).ToList();
                    serialPortList = comportList;
                }
            }
            catch (Exception ex)
            {
            }

        }

        private void GetSnapiList(out List<string> snapiList)
        {
            snapiList = new List<string>();
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice"))
                {
                    var usbDevices = searcher.Get().Cast<ManagementBaseObject>().ToList();
                    // Each association names the USB device by its path in Dependent; DeviceID is read there.
                    snapiList = usbDevices.Select(p => new ManagementObject(p["Dependent"].ToString())["DeviceID"].ToString()).ToList();
                }
            }
            catch (Exception ex)
            {
            }
        }

        public string GetPortDescription(string strComPort)
        {
            string strRes = "";
            if (_portList != null)
            {
                // Matching is by substring, so the first entry containing strComPort wins. The
                // text after the first ": " is returned, or the whole entry when it has no such
                // separator.
                string strPort = _portList.Where(c => c.Contains(strComPort)).FirstOrDefault();
                if (!string.IsNullOrEmpty(strPort))
                {
                    int nPos = strPort.IndexOf(": ");
                    if(nPos >=0)
                    {
                        strPort = strPort.Substring(nPos + 2).Trim();
                    }
                    strRes = strPort;
                }
            }
            return strRes;
        }

    }
}
