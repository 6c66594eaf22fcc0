// Stand-in for the CoreScanner driver, which is reached through COM and so can't be had under
// Mono. It takes CCoreScannerClass's place in the build where there is no COM, and serves one
// simulated USB SNAPI scanner. Its scans come from the file named by the environment variable
// CORESCANNER_SCANS (a FIFO or a file that grows), one scan a line written as hex bytes such as
// "44 50 44 48 4C 03 01"; a line "bin <hex bytes>" is document-capture data. Its events reach the
// program through _ICoreScannerEvents_EventProvider, with this class as the connection point
// container and connection point, as the runtime does for the COM object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

namespace CoreScanner
{
	public class CCoreScannerClass : ICoreScanner, CCoreScanner, _ICoreScannerEvents_Event, IConnectionPointContainer, IConnectionPoint
	{
		const int STATUS_SUCCESS = 0;
		const int STATUS_FAILURE = 1;
		const int STATUS_NOT_OPENED = 3;
		const int REGISTER_FOR_EVENTS = 1001;
		const int SUBSCRIBE_BARCODE = 1;
		const int DATATYPE_DATAMATRIX = 27;

		readonly scannersScanner scanner = new scannersScanner
		{
			type = "SNAPI", scannerID = "1", serialnumber = "S0000001", GUID = "6A4D6E7B1F2C4E8A9B3C5D7E9F0A1B2C",
			VID = "1504", PID = "6400", modelnumber = "SL3962-SR3U04U1", DoM = "01Jan20", firmware = "STAND-IN"
		};
		readonly Dictionary<int, _ICoreScannerEvents> sinks = new Dictionary<int, _ICoreScannerEvents>();
		readonly _ICoreScannerEvents_EventProvider provider;
		int nextCookie;
		bool opened;
		Thread reader;

		public CCoreScannerClass()
		{
			provider = new _ICoreScannerEvents_EventProvider(this);
		}

		public virtual void Open(int appHandle, Array sfTypes, short lengthOfTypes, out int status)
		{
			opened = true;
			status = STATUS_SUCCESS;
		}

		public virtual void Close(int appHandle, out int status)
		{
			status = opened ? STATUS_SUCCESS : STATUS_NOT_OPENED;
			opened = false;
			reader = null;
		}

		public virtual void GetScanners(out short numberOfScanners, Array sfScannerIDList, out string outXML, out int status)
		{
			numberOfScanners = 0;
			outXML = "";
			status = STATUS_NOT_OPENED;
			if (!opened)
				return;
			sfScannerIDList.SetValue(int.Parse(scanner.scannerID), 0);
			StringWriter sw = new StringWriter();
			new XmlSerializer(typeof(scanners)).Serialize(sw, new scanners { Items = new[] { scanner } });
			numberOfScanners = 1;
			outXML = sw.ToString();
			status = STATUS_SUCCESS;
		}

		/// <summary>
		/// Serves REGISTER_FOR_EVENTS: inXML lists the number of events and their ids as arg-int;
		/// with the barcode events the scans start to arrive.
		/// </summary>
		public virtual void ExecCommand(int opcode, ref string inXML, out string outXML, out int status)
		{
			outXML = "";
			// Only REGISTER_FOR_EVENTS is served here, and every other opcode gives
			// STATUS_FAILURE. The CoreScanner driver carries out its other opcodes as well, such
			// as getting and setting attributes.
			status = opened ? STATUS_FAILURE : STATUS_NOT_OPENED;
			if (!opened || opcode != REGISTER_FOR_EVENTS)
				return;
			int[] args = Regex.Matches(inXML, "<arg-int>(.*?)</arg-int>").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value.Trim())).ToArray();
			if (args.Skip(1).Take(args.FirstOrDefault()).Contains(SUBSCRIBE_BARCODE) && reader == null)
			{
				reader = new Thread(LeseScans) { IsBackground = true };
				reader.Start();
			}
			status = STATUS_SUCCESS;
		}

		/// <summary>
		/// This always fails in the stub, while the driver runs the command and reports its result
		/// through CommandResponseEvent.
		/// </summary>
		public virtual void ExecCommandAsync(int opcode, ref string inXML, out int status)
		{
			status = STATUS_FAILURE;
		}

		private void LeseScans()
		{
			Thread self = Thread.CurrentThread;
			string path = Environment.GetEnvironmentVariable("CORESCANNER_SCANS");
			if (string.IsNullOrEmpty(path))
				return;
			using (StreamReader sr = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				while (reader == self)
				{
					string line = sr.ReadLine();
					if (line == null)
						Thread.Sleep(100);
					else if (line.Trim().Length > 0 && reader == self)
						Scan(line.Trim());
				}
			}
		}

		private void Scan(string line)
		{
			bool bBinary = line.StartsWith("bin ");
			string hex = string.Join(" ", (bBinary ? line.Substring(4) : line).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			object data = hex.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();
			// Every scan is reported as datatype 27, whatever its bytes are, while the driver
			// reports the symbology actually read.
			string xml = string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?><outArgs><scannerID>{0}</scannerID><arg-xml><scandata>"
				+ "<scannerID>{0}</scannerID><modelnumber>{1}</modelnumber><serialnumber>{2}</serialnumber><GUID>{3}</GUID>"
				+ "<datatype>{4}</datatype><datalabel>{5}</datalabel><rawdata>{5}</rawdata></scandata></arg-xml></outArgs>",
				scanner.scannerID, scanner.modelnumber, scanner.serialnumber, scanner.GUID, DATATYPE_DATAMATRIX, hex);
			_ICoreScannerEvents[] empfänger;
			lock (sinks)
				empfänger = sinks.Values.ToArray();
			foreach (_ICoreScannerEvents sink in empfänger)
			{
				if (bBinary)
					sink.BinaryDataEvent(0, ((byte[])data).Length, 0, ref data, ref xml);
				else
					sink.BarcodeEvent(0, ref xml);
			}
		}

		public virtual event _ICoreScannerEvents_ImageEventEventHandler ImageEvent { add { provider.add_ImageEvent(value); } remove { provider.remove_ImageEvent(value); } }
		public virtual event _ICoreScannerEvents_VideoEventEventHandler VideoEvent { add { provider.add_VideoEvent(value); } remove { provider.remove_VideoEvent(value); } }
		public virtual event _ICoreScannerEvents_BarcodeEventEventHandler BarcodeEvent { add { provider.add_BarcodeEvent(value); } remove { provider.remove_BarcodeEvent(value); } }
		public virtual event _ICoreScannerEvents_PNPEventEventHandler PNPEvent { add { provider.add_PNPEvent(value); } remove { provider.remove_PNPEvent(value); } }
		public virtual event _ICoreScannerEvents_CommandResponseEventEventHandler CommandResponseEvent { add { provider.add_CommandResponseEvent(value); } remove { provider.remove_CommandResponseEvent(value); } }
		public virtual event _ICoreScannerEvents_ScanRMDEventEventHandler ScanRMDEvent { add { provider.add_ScanRMDEvent(value); } remove { provider.remove_ScanRMDEvent(value); } }
		public virtual event _ICoreScannerEvents_IOEventEventHandler IOEvent { add { provider.add_IOEvent(value); } remove { provider.remove_IOEvent(value); } }
		public virtual event _ICoreScannerEvents_ScannerNotificationEventEventHandler ScannerNotificationEvent { add { provider.add_ScannerNotificationEvent(value); } remove { provider.remove_ScannerNotificationEvent(value); } }
		public virtual event _ICoreScannerEvents_BinaryDataEventEventHandler BinaryDataEvent { add { provider.add_BinaryDataEvent(value); } remove { provider.remove_BinaryDataEvent(value); } }
		public virtual event _ICoreScannerEvents_ParameterBarcodeEventHandler ParameterBarcode { add { provider.add_ParameterBarcode(value); } remove { provider.remove_ParameterBarcode(value); } }

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			if (riid != typeof(_ICoreScannerEvents).GUID)
				throw new ArgumentException("No connection point for " + riid);
			ppCP = this;
		}

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
		{
			throw new NotSupportedException();
		}

		public void GetConnectionInterface(out Guid pIID)
		{
			pIID = typeof(_ICoreScannerEvents).GUID;
		}

		public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
		{
			ppCPC = this;
		}

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			lock (sinks)
			{
				pdwCookie = ++nextCookie;
				sinks.Add(pdwCookie, (_ICoreScannerEvents)pUnkSink);
			}
		}

		public void Unadvise(int dwCookie)
		{
			lock (sinks)
				sinks.Remove(dwCookie);
		}

		public void EnumConnections(out IEnumConnections ppEnum)
		{
			throw new NotSupportedException();
		}
	}
}
