using System;
using System.IO.Ports;
/// <summary>
/// https://stackoverflow.com/questions/32101246/invoke-on-mainform-from-a-task-started-in-a-library-not-hang
/// https://msdn.microsoft.com/de-de/library/system.io.ports.serialport.settimeouts(v=vs.110).aspx
/// https://stackoverflow.com/questions/13634262/how-to-read-all-data-from-my-serial-port-midway-randomly
/// </summary>
namespace DMCSerialPorts
{
    public class SerialComPort
    {
        /// <summary>
        /// Raised with the received bytes after up to two trailing CR or LF bytes are removed.
        /// </summary>
        public delegate void Scanned(string strComPort, byte[] scannData);
        public event Scanned EventScannDataCOM;

        /// <summary>
        /// res is true on success and false when opening, closing or reading failed.
        /// </summary>
        public delegate void Trace(string strComPort, string strMsg, bool res);
        public event Trace EventTraceCOM;
        #region Class Member Variables
        private SerialPort _serialPort = new SerialPort();
        private int _baudRate = 9600; // Baud Rate
        private int _dataBits = 8; // Sets the data bits
        /// <summary>
        /// Left at the enum default until a caller sets it; Open copies it to the port.
        /// </summary>
        private Handshake _handshake;
        private Parity _parity; // Sets the parity-checking protocol.
        private string _portName = "COM1"; // Sets the port
        private StopBits _stopBits = StopBits.One; // Sets the stop bits
        #endregion
        #region Properties
        /// <summary>
        /// Baud Rate
        /// </summary>
        public int BaudRate
        {
            get { return _baudRate; }
            set { _baudRate = value; }
        }
        /// <summary>
        /// Data bits
        /// </summary>
        public int DataBits
        {
            get { return _dataBits; }
            set { _dataBits = value; }
        }
        /// <summary>
        /// Handshake
        /// </summary>
        public Handshake Handshake
        {
            get { return _handshake; }
            set { _handshake = value; }
        }
        /// <summary>
        /// Parity
        /// </summary>
        public Parity Parity
        {
            get { return _parity; }
            set { _parity = value; }
        }
        /// <summary>
        /// Port name
        /// </summary>
        public string PortName
        {
            get { return _portName; }
            set { _portName = value; }
        }
        #endregion
        #region Construction
        public SerialComPort()
        {
        }
        #endregion
        /// <summary>
        /// Port is open
        /// </summary>
        public bool IsOpen
        {
            // False before the first Open and after Close.
            get { return (_serialPort != null && _serialPort.IsOpen); }
        }
        #region Public Methods
        /// <summary>
        /// Open Serial Port Connection
        /// </summary>
        public bool Open()
        {
            // If the port is already open, nothing is reconfigured and the result is still true.
            bool res = false;
            string strTrace = "200 Ok;";
            try
            {
              
                // If it's not already open, Open it
                if (!_serialPort.IsOpen)
                {
                    // Set the properties of our SerialPort Object
                   
                        _serialPort.BaudRate = _baudRate;    //BaudRate
                        // Settings only take effect here, so changing a property while the port is
                        // open has no effect until it is closed and opened again.
                        _serialPort.DataBits = _dataBits;    //DataBits
                        _serialPort.Handshake = _handshake;  //Handshake Niente
                        _serialPort.Parity = _parity;        //Parity
                        _serialPort.PortName = _portName;    //PortName
                        _serialPort.StopBits = _stopBits;    //StopBits
                    //#####################################################################
                    //http://stackoverflow.com/questions/6863195/de-register-an-event-in-c-sharp-code
                    _serialPort.DataReceived -= new SerialDataReceivedEventHandler(_serialPort_DataReceived); // 100 kam hier an die handler nicht zweimal an.!!!!!!
                    _serialPort.DataReceived += new SerialDataReceivedEventHandler(_serialPort_DataReceived);
                    //#####################################################################
                    // Open the port
                    _serialPort.Open();
                }
                res = true;
            }
            catch (Exception ex)
            {
                // On failure subscribers get two trace events: one here with the exception text,
                // then the general one below with the same text.
                strTrace = ex.Message;
                res = false;
                EventTraceCOM?.Invoke(_portName, String.Format("{0}, {1}, {2} ", this._portName, ex.Message, strTrace), res);
            }

            EventTraceCOM?.Invoke(_portName, String.Format("{0}, {1} ", this._portName, strTrace), res);
            return res;
        }
       
        /// <summary>
        /// Close Serial Port Connection
        /// </summary>
        public bool Close()
        {
            // Close always reports through EventTraceCOM, with false only when closing threw.
            bool res = true;
            try
            {
                if (null != _serialPort)
                {
                    //#############################################################
                    // !!!!!! sonste gibt er immer zwei aus... wenn man öffnet schliesst und wieder öffnet...
                    _serialPort.DataReceived -= new SerialDataReceivedEventHandler(_serialPort_DataReceived);
                    _serialPort.Close();
                    //#############################################################
                    System.Threading.Thread.Sleep(10);
                }
                
            }
            catch(Exception ex)
            {
                res = false;
                string strMessage = ex.Message;
            }

            EventTraceCOM?.Invoke(_portName, String.Format("{0}", this._portName), res);
            return res;
        }
        #region Handlers
        /// <summary>
        /// default Datareceivedhandler.
        /// </summary>
        private void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialPort raises DataReceived on a worker thread, so subscribers to both events
            // must marshal to the UI thread themselves.
            try
            {
              
                // The event can fire after earlier reads already emptied the buffer, so an empty
                // buffer just returns.
                if (_serialPort.BytesToRead == 0)        // nix da machste weiter
                {
                    return;
                }
                //###################################################
              
                // wenn da die zeichen <CR> <LF> am ende der zeile sind dann dann muss er die Löschen
                byte[] buffer = new byte[_serialPort.ReadBufferSize];
                // Returns only what is available now, so one scan can arrive split over several
                // events.
                int count = _serialPort.Read(buffer, 0, buffer.Length);
                // zwei letzte Zeichen <CR> oder <LF> löschen
                if (count > 2)
                {
                    // Only CR and LF at the end, in the last two positions, are cut, and only when
                    // more than two bytes arrived. Example: "ABC" followed by CR LF gives count 5,
                    // which becomes 3.
                    // Two or fewer bytes are passed on unchanged.
                    for (int k = count - 2, i = count - 1; i >= k; i--)
                    {
                        byte b = buffer[i];
                        if (b == (byte)Global.CRLF.LF || b == (byte)Global.CRLF.CR)
                            count--;
                        else
                            break;
                    }
                }

                // data holds exactly the remaining bytes; it is empty if nothing remains.
                byte[] data = new byte[count];
                Array.Copy(buffer, 0, data, 0, count);

                EventScannDataCOM?.Invoke(_portName, data);    // Event auf die GUI
            }
            catch(Exception ex)
            {
                // Read errors go to the trace event instead of escaping the serial port's worker
                // thread.
                EventTraceCOM?.Invoke(_portName, String.Format("{0}", ex.Message), false); // Event auf die GUI
            }

        }
        #endregion
        #endregion
    }
}
