/*
 * Configures five remappable keys on a HID device from a WPF window: it finds and opens the
 * device, reads the current key mappings, lets the user capture new key combinations in five text
 * boxes, and writes them back. On construction a worker thread sends a READ command, while a 300
 * ms timer polls for replies on a thread-pool thread. Each reply fills one slot of the parallel
 * per-slot arrays, and after the last slot the text boxes are refreshed through the dispatcher.
 * Those arrays hold modifier bits, key values as Windows virtual-key codes, and device-side codes,
 * and they are shared by the reader, the key-capture handlers and the SET sender. Two switch
 * tables translate between device codes and virtual-key codes where data crosses to and from the
 * device. Saving sends five SET reports and then one SAVE from a worker thread that the Save
 * button joins before closing the device; Reset sends an all-zero report and restores the factory
 * values.
 */
using System;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using HidLibrary;

namespace WpfControlLibrary_MagicKey
{
    public partial class Window1 : Window
    {
        /// <summary>
        /// Command bytes for outgoing reports: SET carries one slot's new mapping, SAVE follows the
        /// five SETs, and READ asks the device to send its mappings back.
        /// </summary>
        private const byte CMD_SET_NEW_KEY_CODE = 0xFF;
        private const byte CMD_SAVE_NEW_KEY_CODE = 0xFE;
        private const byte CMD_READ_KEY_CODE = 0xFC;
        /// <summary>
        /// Value 0, which matches the all-zero report that sendCMD_RESET_KEY_CODE writes byte by
        /// byte rather than through this constant.
        /// </summary>
        private const byte CMD_RESET_KEY_CODE = 0x0;
        /// <summary>
        /// Slot indices into the five parallel per-slot arrays. The device numbers the same slots 1
        /// to 5, so slot 0 here is key number 1 in every report.
        /// </summary>
        private const int idxTextBoxLeftFirst = 0;
        private const int idxTextBoxRightFirst = 1;
        private const int idxTextBoxLeftSecond = 2;
        private const int idxTextBoxRightSecond = 3;
        private const int idxTextBoxRightThird = 4;
        /// <summary>
        /// Number of remappable keys. It is written into byte 1 of each SET report, and every
        /// received report must carry it in byte 1 before its data is used.
        /// </summary>
        private const int NO_OF_KEYS_CHANGE = 5;
        /// <summary>
        /// Factory modifier per slot; initFactoryKeyCodes sets every entry to zero.
        /// </summary>
        private byte[] m_unModify = new byte[NO_OF_KEYS_CHANGE]; 
        /// <summary>
        /// Device-side key code per slot, set only by initFactoryKeyCodes. It is sent unchanged as
        /// byte 3 of each SET report, and received reports do not alter it.
        /// </summary>
        private byte[] m_unCode = new byte[NO_OF_KEYS_CHANGE];   
        /// <summary>
        /// Filled from byte 3 of each received report by saveKeyCodes.
        /// </summary>
        private byte[] m_ucTX_Key = new byte[NO_OF_KEYS_CHANGE]; 
        /// <summary>
        /// Modifier bitmask per slot: 1 is Ctrl, 2 Shift, 4 Alt and 8 the Windows key.
        /// buildModifierString_setProperBits writes these bits and getVisibleCharacter reads them.
        /// </summary>
        private byte[] m_ucSetModifyKey = new byte[NO_OF_KEYS_CHANGE];
        /// <summary>
        /// Key per slot as a Windows virtual-key code, the same kind of value
        /// KeyInterop.VirtualKeyFromKey returns. It is converted from the device code on read and
        /// back to a device code on SET.
        /// </summary>
        private byte[] m_ucSetKeyValue = new byte[NO_OF_KEYS_CHANGE]; 
        /// <summary>
        /// Set when a key-down for Alt arrives, and cleared by the next Key.System key-down, which
        /// carries the key pressed together with Alt.
        /// </summary>
        private bool altPressed = false;
        private HidDevice device = null;
        /// <summary>
        /// Payload size in bytes for command reports. sendCMD_READ_KEY_CODE adds one leading byte
        /// to it, and each SET report is two bytes shorter.
        /// </summary>
        private const int ReportLength = 8;
        /// <summary>
        /// Created once by sendCMD_READ_KEY_CODE_by_Thread and toggled by its own handler, so at
        /// most one read is pending at a time.
        /// </summary>
        private System.Timers.Timer readTimer;

        /// <summary>
        /// Loads factory values first, so the arrays are filled even when no device is found, then
        /// locates and opens the device and starts the initial read.
        /// </summary>
        public Window1(HidDevice _device)
        {
            InitializeComponent();
            initFactoryKeyCodes();
            // Enumerates devices matching the given vendor ID and product IDs and keeps the first
            // one whose path contains "mi_02"; any other matches are skipped.
            HidDevice[] hidDeviceList = HidDevices.Enumerate(0x0EBC, new int[] { 0x2501, 0 }).ToArray();    
            foreach (HidDevice target in hidDeviceList)
            {
                if (target.DevicePath.Contains("mi_02"))
                {
                    device = target;
                    break;
                }
            }
            // With no match, the window closes before any device call is made, and device stays
            // null. The exit and save handlers check for that null.
            if (device == null)
            {
                MessageBox.Show("Unable to find HID device", "MagicKey",
                        MessageBoxButton.OK);
                Close();
                return;
            }
            // The Removed handler is attached before the read starts, so an unplug during the
            // initial read still closes the window.
            device.OpenDevice();
            device.MonitorDeviceEvents = true;
            device.Removed += DisconnectDevice;
            // Sends READ and arms the polling timer; replies are handled in
            // timer_readTimerHandler.
            sendCMD_READ_KEY_CODE_by_Thread();
        }
        /// <summary>
        /// The Removed event can fire off the UI thread, so the close is queued on the dispatcher,
        /// because window methods must run on the thread that owns the window.
        /// </summary>
        private void DisconnectDevice()
        {
            this.Dispatcher.BeginInvoke(new Action(_DisconnectDevice));
        }
        private void _DisconnectDevice()
        {
            device.CloseDevice();
            this.Close();
        }    
        /// <summary>
        /// Restores the factory mapping for all five slots. Each device code is also converted to a
        /// virtual-key code for display; for example, 0x4B becomes 0x21, which getVisibleCharacter
        /// shows as "Page Up". Called from the constructor and after a reset.
        /// </summary>
        private void initFactoryKeyCodes()
        {
            m_unModify[idxTextBoxLeftFirst] = 0x0; 
            m_unCode[idxTextBoxLeftFirst] = 0x4B; //Page Up
            m_ucSetModifyKey[idxTextBoxLeftFirst] = 0x0; 
            m_ucSetKeyValue[idxTextBoxLeftFirst] = ConvertVirtualKeyWithHardwareKey(0x4B);
            m_unModify[idxTextBoxRightFirst] = 0x0; 
            m_unCode[idxTextBoxRightFirst] = 0x4E; //Page Down
            m_ucSetModifyKey[idxTextBoxRightFirst] = 0x0;
            m_ucSetKeyValue[idxTextBoxRightFirst] = ConvertVirtualKeyWithHardwareKey(0x4E);
            m_unModify[idxTextBoxLeftSecond] = 0x0; 
            m_unCode[idxTextBoxLeftSecond] = 0x37; //.
            m_ucSetModifyKey[idxTextBoxLeftSecond] = 0x0;
            m_ucSetKeyValue[idxTextBoxLeftSecond] = ConvertVirtualKeyWithHardwareKey(0x37);
            m_unModify[idxTextBoxRightSecond] = 0x0; 
            m_unCode[idxTextBoxRightSecond] = 0x3E; //F5
            m_ucSetModifyKey[idxTextBoxRightSecond] = 0x0;
            m_ucSetKeyValue[idxTextBoxRightSecond] = ConvertVirtualKeyWithHardwareKey(0x3E);
            m_unModify[idxTextBoxRightThird] = 0x0; 
            m_unCode[idxTextBoxRightThird] = 0x29; //Esc
            m_ucSetModifyKey[idxTextBoxRightThird] = 0x0;
            m_ucSetKeyValue[idxTextBoxRightThird] = ConvertVirtualKeyWithHardwareKey(0x29);
        }      
        /// <summary>
        /// nKeyIndex is the device's 1-based slot number, so 1 to 5 map to array slots 0 to 4, and
        /// 0 or anything above 5 throws IndexOutOfRangeException. Example: index 3 with key code
        /// 0x37 stores 0xBE in slot 2, which is shown as ".".
        /// </summary>
        private void saveKeyCodes(byte nNoOfKeys, byte nKeyIndex, byte ucTxKey, byte ucModifyKey, byte ucKeyCode)
        {
            m_ucTX_Key[nKeyIndex - 1] = ucTxKey;
            m_ucSetModifyKey[nKeyIndex - 1] = ucModifyKey;
            m_ucSetKeyValue[nKeyIndex - 1] = ConvertVirtualKeyWithHardwareKey(ucKeyCode);
        }
        /// <summary>
        /// Runs on a thread-pool thread at each timer tick. The timer is switched off first so that
        /// no second tick starts while ReadReport blocks, and it is switched back on only when more
        /// slot reports are expected.
        /// </summary>
        private void timer_readTimerHandler(object sender, EventArgs e)
        {
            readTimer.Enabled = false;
            HidReport report = device.ReadReport();
    	    // On any of these failures a message box is shown from this pool thread, and the
    	    // handler returns with the timer off. No further read happens, and dispKeyCodes is not
    	    // queued.
    	    if ((report.ReadStatus == HidDeviceData.ReadStatus.NotConnected) ||
				(report.ReadStatus == HidDeviceData.ReadStatus.ReadError) ||
				(report.ReadStatus == HidDeviceData.ReadStatus.WaitFail) ||
				(report.ReadStatus == HidDeviceData.ReadStatus.NoDataRead))
    	    {
				MessageBox.Show("Unable to read key codes. Check the receiver!", "MagicKey",
					   MessageBoxButton.OK);
				return;
			}
    	    // A timed-out read also returns with the timer off, so polling stops silently and the
    	    // boxes are not refreshed.
    	    if (report.ReadStatus == HidDeviceData.ReadStatus.WaitTimedOut)
    	    {
				return;
			}
			// Reply layout as read here: byte 1 is the key count, byte 2 the 1-based slot number,
			// byte 3 the transmit key, byte 4 the modifier bits and byte 5 the device key code.
			if (report.ReadStatus == HidDeviceData.ReadStatus.Success && report.Exists)
			{
				byte[] rxData = report.GetBytes();
				// A reply whose count is not 5 is not saved and falls through to the redisplay
				// below.
				if (rxData[1] == NO_OF_KEYS_CHANGE)
				{
				    saveKeyCodes(rxData[1], rxData[2], rxData[3], rxData[4], rxData[5]);
				    // Slots 1 to 4 re-arm the timer to read the next reply. Slot 5, or any larger
				    // number, falls through to the display, so five good replies give exactly one
				    // redisplay.
				    if (rxData[2] < NO_OF_KEYS_CHANGE)
					{
					    readTimer.Enabled = true;
					    return;
					}
				}
			}
			// Reached after the last slot, after a mismatched count, or after a read with a status
			// not handled above. The text boxes belong to the UI thread, so the refresh is queued
			// on the dispatcher.
			Dispatcher.BeginInvoke(new Action(dispKeyCodes));  
		}       
        /// <summary>
        /// Rebuilds all five boxes from the modifier and key-value arrays. It must run on the UI
        /// thread, which is why every caller queues it through Dispatcher.BeginInvoke.
        /// </summary>
        private void dispKeyCodes()
        {
            string strDisplay = null;
            textBoxLeftFirst.Text = "";
            strDisplay = getVisibleCharacter(m_ucSetModifyKey[idxTextBoxLeftFirst], m_ucSetKeyValue[idxTextBoxLeftFirst]);
            textBoxLeftFirst.Text = strDisplay;
            textBoxLeftFirst.Opacity = 100.0;
            textBoxRightFirst.Text = "";
            strDisplay = getVisibleCharacter(m_ucSetModifyKey[idxTextBoxRightFirst], m_ucSetKeyValue[idxTextBoxRightFirst]);
            textBoxRightFirst.Text = strDisplay;
            textBoxRightFirst.Opacity = 100.0;
            textBoxLeftSecond.Text = "";
            strDisplay = getVisibleCharacter(m_ucSetModifyKey[idxTextBoxLeftSecond], m_ucSetKeyValue[idxTextBoxLeftSecond]);
            textBoxLeftSecond.Text = strDisplay;
            textBoxLeftSecond.Opacity = 100.0;
            textBoxRightSecond.Text = "";
            strDisplay = getVisibleCharacter(m_ucSetModifyKey[idxTextBoxRightSecond], m_ucSetKeyValue[idxTextBoxRightSecond]);
            textBoxRightSecond.Text = strDisplay;
            textBoxRightSecond.Opacity = 100.0;
            textBoxRightThird.Text = "";
            strDisplay = getVisibleCharacter(m_ucSetModifyKey[idxTextBoxRightThird], m_ucSetKeyValue[idxTextBoxRightThird]);
            textBoxRightThird.Text = strDisplay;
            textBoxRightThird.Opacity = 100.0;
        }     
        /// <summary>
        /// The timer and its handler are set up only once, so calling this again does not attach a
        /// second handler. The timer is enabled before the command is written, so the first read
        /// starts about 300 ms later, and the write runs on its own thread so the caller is not
        /// blocked.
        /// </summary>
        private void sendCMD_READ_KEY_CODE_by_Thread()
        {
            if (readTimer == null)
            {
                // Tick interval in milliseconds.
                readTimer = new System.Timers.Timer(300);
                readTimer.Elapsed += new ElapsedEventHandler(timer_readTimerHandler);
            }
            readTimer.Enabled = true;
            Thread commandThread = new Thread(new ThreadStart(sendCMD_READ_KEY_CODE));
		    commandThread.Start();            
        }
        private void sendCMD_READ_KEY_CODE()
        {
            // Nine bytes: a leading zero and then the eight command bytes, with the command at
            // index 1. Write takes the buffer as given, whereas the WriteReport calls below put
            // the command at Data[0].
            byte[] data = new byte[ReportLength + 1];
            data[0] = 0x00;
		    data[1] = CMD_READ_KEY_CODE;   
            data[2] = 0x00;
            data[3] = 0x00;
            data[4] = 0x00;
            data[5] = 0x00;       
            data[6] = 0x00;  
            data[7] = 0x00;
            data[8] = 0x00;  
		    device.Write(data);
        }

        /// <summary>
        /// Starts sendCMD_RESET_KEY_CODE on a new thread and returns without waiting for it.
        /// </summary>
        private void sendCMD_RESET_KEY_CODE_by_Thread()
        {
            Thread commandThread = new Thread(new ThreadStart(sendCMD_RESET_KEY_CODE));
		    commandThread.Start();            
        }
        /// <summary>
        /// Writes an all-zero report, restores the factory values locally and queues a redisplay.
        /// buttonReset_Click calls this on the UI thread, so the queued dispKeyCodes runs only
        /// after that handler returns.
        /// </summary>
        private void sendCMD_RESET_KEY_CODE()
        {
            byte[] data = new byte[ReportLength];
            data[0] = 0x00;
            int i;
			for (i = 1; i < data.Length; ++i)
				data[i] = 0x0;

			// The report is sized to the buffer and then given the buffer as its data.
			var report = new HidReport(data.Length);
			report.Data = data;
            device.WriteReport(report);
            initFactoryKeyCodes();
			Dispatcher.BeginInvoke(new Action(dispKeyCodes));
        }   
        /// <summary>
        /// Returns the started thread so buttonSave_Click can join it before closing the device.
        /// </summary>
        private Thread sendCMD_SET_NEW_KEY_CODE_by_Thread()
        {
            Thread commandThread = new Thread(new ThreadStart(sendCMD_SET_NEW_KEY_CODE));
		    commandThread.Start();            
            return commandThread;
        }
        /// <summary>
        /// Sends one SET report per slot, numbered 1 to 5, and then SAVE on the same thread, so
        /// SAVE always comes after all the SETs. Example: Ctrl+F5 captured in slot 0 gives modifier
        /// 1 and key 0x74, and the report is 0xFF, 5, 1, 0x4B, 0x01, 0x3E.
        /// </summary>
        private void sendCMD_SET_NEW_KEY_CODE()
        {
            //two-leg operations; send SET commands
            for (int i = 0; i < NO_OF_KEYS_CHANGE; ++i)  
            {
				// Six bytes: command, count, slot number, factory device code, modifier bits and
				// new device key code.
				byte[] data = new byte[ReportLength - 2];
                data[0] = CMD_SET_NEW_KEY_CODE;    
                data[1] = NO_OF_KEYS_CHANGE;   
                // 1-based slot number, the same numbering that saveKeyCodes expects in received
                // replies.
                data[2] = (byte)(i + 1);
                data[3] = m_unCode[i];          
                data[4] = m_ucSetModifyKey[i];  
                // Converts the virtual-key code back to a device code. A code with no table entry,
                // or a slot left at 0, is sent as 0.
                data[5] = ConvertHardwareKeyWithVirtualKey(m_ucSetKeyValue[i]); 
	            var report = new HidReport(data.Length);
	            report.Data = data;
                device.WriteReport(report);
            }
            // Called inline rather than through its _by_Thread wrapper, so it cannot overtake the
            // SET reports written above.
            sendCMD_SAVE_NEW_KEY_CODE();
        }
        private void sendCMD_SAVE_NEW_KEY_CODE_by_Thread()
        {
            Thread commandThread = new Thread(new ThreadStart(sendCMD_SAVE_NEW_KEY_CODE));
		    commandThread.Start();            
        }
        /// <summary>
        /// SAVE report: the command in byte 0, followed by seven zero bytes.
        /// </summary>
        private void sendCMD_SAVE_NEW_KEY_CODE()
        {
            byte[] data = new byte[ReportLength];
            data[0] = CMD_SAVE_NEW_KEY_CODE; 
            int i;
			for (i = 1; i < data.Length; ++i)
				data[i] = 0x0;

			var report = new HidReport(data.Length);
			report.Data = data;
            device.WriteReport(report);
        }
        /// <summary>
        /// device and readTimer are null-checked because the constructor can close early, before
        /// either one is set.
        /// </summary>
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            if(device != null)
                device.CloseDevice();
            if(readTimer != null)
                readTimer.Enabled = false;
            Close();
        }

        /// <summary>
        /// The worker writes the reports while the modal message box is open. Join then waits for
        /// any writes still pending, because the device is closed right after.
        /// </summary>
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            Thread commandThread = sendCMD_SET_NEW_KEY_CODE_by_Thread();
            MessageBox.Show("Key code settings were saved", "MagicKey",
                   MessageBoxButton.OK);
            // The SET and SAVE reports must all be written before the device is closed.
            commandThread.Join();
            if(device != null)
                device.CloseDevice();
            if(readTimer != null)
                readTimer.Enabled = false;
            Close();
        }

        /// <summary>
        /// Only a Yes answer sends the reset. A No answer leaves both the device and the boxes
        /// unchanged.
        /// </summary>
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("Key code settings will be reset. Continue?", "MagicKey",
               MessageBoxButton.YesNo);
            switch (result)
            {
                case MessageBoxResult.Yes:
                    // Called directly on the UI thread, so the UI waits while the report is
                    // written.
                    sendCMD_RESET_KEY_CODE();  
					break;

                case MessageBoxResult.No:
                    break;
            }
        }
        //Convert nVirtualKey of keyboard mapping into Hardware Key Code
        private byte ConvertVirtualKeyWithHardwareKey(byte nKey)
        {
            // Maps a device key code to a Windows virtual-key code. A code with no case leaves 0,
            // which getVisibleCharacter turns into a one-character string holding character 0.
            byte nHardwareKey = 0;
            switch (nKey)
            {
                case 0x2A: //Backspace
                    nHardwareKey = 0x08;
                    break;
                case 0x2B: //Tab
                    nHardwareKey = 0x09;
                    break;
                case 0x28: //Enter
                    nHardwareKey = 0x0D;
                    break;
                case 0x48: //Pause
                    nHardwareKey = 0x13;
                    break;
                case 0x39: //Caps Lock
                    nHardwareKey = 0x14;
                    break;
                case 0x29: //Esc
                    nHardwareKey = 0x1B;
                    break;
                case 0x2C: //Space
                    nHardwareKey = 0x20;
                    break;
                case 0x4B: //Page Up
                    nHardwareKey = 0x21;
                    break;
                case 0x4E: //Page Down
                    nHardwareKey = 0x22;
                    break;
                case 0x4D: //End
                    nHardwareKey = 0x23;
                    break;
                case 0x4A: //Home
                    nHardwareKey = 0x24;
                    break;
                case 0x50: //Left
                    nHardwareKey = 0x25;
                    break;
                case 0x52: //Up
                    nHardwareKey = 0x26;
                    break;
                case 0x4F: //Right
                    nHardwareKey = 0x27;
                    break;
                case 0x51: //Down
                    nHardwareKey = 0x28;
                    break;
                case 0x46: //Print Screen
                    nHardwareKey = 0x2C;
                    break;
                case 0x49: //Insert
                    nHardwareKey = 0x2D;
                    break;
                case 0x4C: //Delete
                    nHardwareKey = 0x2E;
                    break;
                // Device digits run 0x1E to 0x26 for "1" to "9", followed by 0x27 for "0". Their
                // virtual-key codes are the ASCII digits 0x30 to 0x39.
                case 0x27: //0
                    nHardwareKey = 0x30;
                    break;
                case 0x1E: //1
                    nHardwareKey = 0x31;
                    break;
                case 0x1F: //2
                    nHardwareKey = 0x32;
                    break;
                case 0x20: //3
                    nHardwareKey = 0x33;
                    break;
                case 0x21: //4
                    nHardwareKey = 0x34;
                    break;
                case 0x22: //5
                    nHardwareKey = 0x35;
                    break;
                case 0x23: //6
                    nHardwareKey = 0x36;
                    break;
                case 0x24: //7
                    nHardwareKey = 0x37;
                    break;
                case 0x25: //8
                    nHardwareKey = 0x38;
                    break;
                case 0x26: //9
                    nHardwareKey = 0x39;
                    break;
                // Letters keep their order: device codes 0x04 to 0x1D map to 0x41 to 0x5A, an
                // offset of 0x3D each (0x04 + 0x3D = 0x41, "A").
                case 0x04: //A
                    nHardwareKey = 0x41;
                    break;
                case 0x05: //B
                    nHardwareKey = 0x42;
                    break;
                case 0x06: //C
                    nHardwareKey = 0x43;
                    break;
                case 0x07: //D
                    nHardwareKey = 0x44;
                    break;
                case 0x08: //E
                    nHardwareKey = 0x45;
                    break;
                case 0x09: //F
                    nHardwareKey = 0x46;
                    break;
                case 0x0A: //G
                    nHardwareKey = 0x47;
                    break;
                case 0x0B: //H
                    nHardwareKey = 0x48;
                    break;
                case 0x0C: //I
                    nHardwareKey = 0x49;
                    break;
                case 0x0D: //J
                    nHardwareKey = 0x4A;
                    break;
                case 0x0E: //K
                    nHardwareKey = 0x4B;
                    break;
                case 0x0F: //L
                    nHardwareKey = 0x4C;
                    break;
                case 0x10: //M
                    nHardwareKey = 0x4D;
                    break;
                case 0x11: //N
                    nHardwareKey = 0x4E;
                    break;
                case 0x12: //O
                    nHardwareKey = 0x4F;
                    break;
                case 0x13: //P
                    nHardwareKey = 0x50;
                    break;
                case 0x14: //Q
                    nHardwareKey = 0x51;
                    break;
                case 0x15: //R
                    nHardwareKey = 0x52;
                    break;
                case 0x16: //S
                    nHardwareKey = 0x53;
                    break;
                case 0x17: //T
                    nHardwareKey = 0x54;
                    break;
                case 0x18: //U
                    nHardwareKey = 0x55;
                    break;
                case 0x19: //V
                    nHardwareKey = 0x56;
                    break;
                case 0x1A: //W
                    nHardwareKey = 0x57;
                    break;
                case 0x1B: //X
                    nHardwareKey = 0x58;
                    break;
                case 0x1C: //Y
                    nHardwareKey = 0x59;
                    break;
                case 0x1D: //Z
                    nHardwareKey = 0x5A;
                    break;
                case 0x62: //Num 0
                    nHardwareKey = 0x60;
                    break;
                case 0x59: //Num 1
                    nHardwareKey = 0x61;
                    break;
                case 0x5A: //Num 2
                    nHardwareKey = 0x62;
                    break;
                case 0x5B: //Num 3
                    nHardwareKey = 0x63;
                    break;
                case 0x5C: //Num 4
                    nHardwareKey = 0x64;
                    break;
                case 0x5D: //Num 5
                    nHardwareKey = 0x65;
                    break;
                case 0x5E: //Num 6
                    nHardwareKey = 0x66;
                    break;
                case 0x5F: //Num 7
                    nHardwareKey = 0x67;
                    break;
                case 0x60: //Num 8
                    nHardwareKey = 0x68;
                    break;
                case 0x61: //Num 9
                    nHardwareKey = 0x69;
                    break;
                case 0x55: //Num *
                    nHardwareKey = 0x6A;
                    break;
                case 0x57: //Num +
                    nHardwareKey = 0x6B;
                    break;
                case 0x56: //Num -
                    nHardwareKey = 0x6D;
                    break;
                case 0x54: //Num /
                    nHardwareKey = 0x6F;
                    break;
                case 0x3A: //F1
                    nHardwareKey = 0x70;
                    break;
                case 0x3B: //F2
                    nHardwareKey = 0x71;
                    break;
                case 0x3C: //F3
                    nHardwareKey = 0x72;
                    break;
                case 0x3D: //F4
                    nHardwareKey = 0x73;
                    break;
                case 0x3E: //F5
                    nHardwareKey = 0x74;
                    break;
                case 0x3F: //F6
                    nHardwareKey = 0x75;
                    break;
                case 0x40: //F7
                    nHardwareKey = 0x76;
                    break;
                case 0x41: //F8
                    nHardwareKey = 0x77;
                    break;
                case 0x42: //F9
                    nHardwareKey = 0x78;
                    break;
                case 0x43: //F10
                    nHardwareKey = 0x79;
                    break;
                case 0x44: //F11
                    nHardwareKey = 0x7A;
                    break;
                case 0x45: //F12
                    nHardwareKey = 0x7B;
                    break;
                case 0x53: //Num Lock
                    nHardwareKey = 0x90;
                    break;
                case 0x47: //Scroll Lock
                    nHardwareKey = 0x91;
                    break;
                case 0x2D: //-
                    nHardwareKey = 0xBD;
                    break;
                case 0x2E: //=
                    nHardwareKey = 0xBB;
                    break;
                case 0x31: //backslash
                    nHardwareKey = 0xDC;
                    break;
                case 0x2F: //[
                    nHardwareKey = 0xDB;
                    break;
                case 0x30: //]
                    nHardwareKey = 0xDD;
                    break;
                case 0x33: //;
                    nHardwareKey = 0xBA;
                    break;
                case 0x34: //'
                    nHardwareKey = 0xDE;
                    break;
                case 0x36: //,
                    nHardwareKey = 0xBC;
                    break;
                case 0x37: //.
                    nHardwareKey = 0xBE;
                    break;
                case 0x38: ///
                    nHardwareKey = 0xBF;
                    break;
                case 0x35: //`
                    nHardwareKey = 0xC0;
                    break;
            }
            // Stays 0 when nKey matched no case.
            return nHardwareKey;
        }  
        //Convert Hardware Key Code into nVirtualKey of keyboard mapping 
        private byte ConvertHardwareKeyWithVirtualKey(byte nKey)
        {
            // Reverse of ConvertVirtualKeyWithHardwareKey. For codes listed in both tables a round
            // trip returns the starting value; for example, device 0x3E becomes 0x74 and then 0x3E
            // again. An unlisted virtual-key code returns 0.
            byte nVirtualKey = 0;
            switch (nKey)
            {
                case 0x08: //Backspace
                    nVirtualKey = 0x2A;
                    break;
                case 0x09: //Tab
                    nVirtualKey = 0x2B;
                    break;
                case 0x0D: //Enter
                    nVirtualKey = 0x28;
                    break;
                case 0x13: //Pause
                    nVirtualKey = 0x48;
                    break;
                case 0x14: //Caps Lock
                    nVirtualKey = 0x39;
                    break;
                case 0x1B: //Esc
                    nVirtualKey = 0x29;
                    break;
                case 0x20: //Space
                    nVirtualKey = 0x2C;
                    break;
                case 0x21: //Page Up
                    nVirtualKey = 0x4B;
                    break;
                case 0x22: //Page Down
                    nVirtualKey = 0x4E;
                    break;
                case 0x23: //End
                    nVirtualKey = 0x4D;
                    break;
                case 0x24: //Home
                    nVirtualKey = 0x4A;
                    break;
                case 0x25: //Left
                    nVirtualKey = 0x50;
                    break;
                case 0x26: //Up
                    nVirtualKey = 0x52;
                    break;
                case 0x27: //Right
                    nVirtualKey = 0x4F;
                    break;
                case 0x28: //Down
                    nVirtualKey = 0x51;
                    break;
                case 0x2C: //Print Screen
                    nVirtualKey = 0x46;
                    break;
                case 0x2D: //Insert
                    nVirtualKey = 0x49;
                    break;
                case 0x2E: //Delete
                    nVirtualKey = 0x4C;
                    break;
                case 0x30: //0
                    nVirtualKey = 0x27;
                    break;
                case 0x31: //1
                    nVirtualKey = 0x1E;
                    break;
                case 0x32: //2
                    nVirtualKey = 0x1F;
                    break;
                case 0x33: //3
                    nVirtualKey = 0x20;
                    break;
                case 0x34: //4
                    nVirtualKey = 0x21;
                    break;
                case 0x35: //5
                    nVirtualKey = 0x22;
                    break;
                case 0x36: //6
                    nVirtualKey = 0x23;
                    break;
                case 0x37: //7
                    nVirtualKey = 0x24;
                    break;
                case 0x38: //8
                    nVirtualKey = 0x25;
                    break;
                case 0x39: //9
                    nVirtualKey = 0x26;
                    break;
                // Letters map back by subtracting 0x3D; for example, 0x41 ("A") becomes 0x04.
                case 0x41: //A
                    nVirtualKey = 0x04;
                    break;
                case 0x42: //B
                    nVirtualKey = 0x05;
                    break;
                case 0x43: //C
                    nVirtualKey = 0x06;
                    break;
                case 0x44: //D
                    nVirtualKey = 0x07;
                    break;
                case 0x45: //E
                    nVirtualKey = 0x08;
                    break;
                case 0x46: //F
                    nVirtualKey = 0x09;
                    break;
                case 0x47: //G
                    nVirtualKey = 0x0A;
                    break;
                case 0x48: //H
                    nVirtualKey = 0x0B;
                    break;
                case 0x49: //I
                    nVirtualKey = 0x0C;
                    break;
                case 0x4A: //J
                    nVirtualKey = 0x0D;
                    break;
                case 0x4B: //K
                    nVirtualKey = 0x0E;
                    break;
                case 0x4C: //L
                    nVirtualKey = 0x0F;
                    break;
                case 0x4D: //M
                    nVirtualKey = 0x10;
                    break;
                case 0x4E: //N
                    nVirtualKey = 0x11;
                    break;
                case 0x4F: //O
                    nVirtualKey = 0x12;
                    break;
                case 0x50: //P
                    nVirtualKey = 0x13;
                    break;
                case 0x51: //Q
                    nVirtualKey = 0x14;
                    break;
                case 0x52: //R
                    nVirtualKey = 0x15;
                    break;
                case 0x53: //S
                    nVirtualKey = 0x16;
                    break;
                case 0x54: //T
                    nVirtualKey = 0x17;
                    break;
                case 0x55: //U
                    nVirtualKey = 0x18;
                    break;
                case 0x56: //V
                    nVirtualKey = 0x19;
                    break;
                case 0x57: //W
                    nVirtualKey = 0x1A;
                    break;
                case 0x58: //X
                    nVirtualKey = 0x1B;
                    break;
                case 0x59: //Y
                    nVirtualKey = 0x1C;
                    break;
                case 0x5A: //Z
                    nVirtualKey = 0x1D;
                    break;
                case 0x60: //Num 0
                    nVirtualKey = 0x62;
                    break;
                case 0x61: //Num 1
                    nVirtualKey = 0x59;
                    break;
                case 0x62: //Num 2
                    nVirtualKey = 0x5A;
                    break;
                case 0x63: //Num 3
                    nVirtualKey = 0x5B;
                    break;
                case 0x64: //Num 4
                    nVirtualKey = 0x5C;
                    break;
                case 0x65: //Num 5
                    nVirtualKey = 0x5D;
                    break;
                case 0x66: //Num 6
                    nVirtualKey = 0x5E;
                    break;
                case 0x67: //Num 7
                    nVirtualKey = 0x5F;
                    break;
                case 0x68: //Num 8
                    nVirtualKey = 0x60;
                    break;
                case 0x69: //Num 9
                    nVirtualKey = 0x61;
                    break;
                case 0x6A: //Num *
                    nVirtualKey = 0x55;
                    break;
                case 0x6B: //Num +
                    nVirtualKey = 0x57;
                    break;
                case 0x6D: //Num -
                    nVirtualKey = 0x56;
                    break;
                case 0x6F: //Num /
                    nVirtualKey = 0x54;
                    break;
                case 0x70: //F1
                    nVirtualKey = 0x3A;
                    break;
                case 0x71: //F2
                    nVirtualKey = 0x3B;
                    break;
                case 0x72: //F3
                    nVirtualKey = 0x3C;
                    break;
                case 0x73: //F4
                    nVirtualKey = 0x3D;
                    break;
                case 0x74: //F5
                    nVirtualKey = 0x3E;
                    break;
                case 0x75: //F6
                    nVirtualKey = 0x3F;
                    break;
                case 0x76: //F7
                    nVirtualKey = 0x40;
                    break;
                case 0x77: //F8
                    nVirtualKey = 0x41;
                    break;
                case 0x78: //F9
                    nVirtualKey = 0x42;
                    break;
                case 0x79: //F10
                    nVirtualKey = 0x43;
                    break;
                case 0x7A: //F11
                    nVirtualKey = 0x44;
                    break;
                case 0x7B: //F12
                    nVirtualKey = 0x45;
                    break;
                case 0x90: //Num Lock
                    nVirtualKey = 0x53;
                    break;
                case 0x91: //Scroll Lock
                    nVirtualKey = 0x47;
                    break;
                case 0xBD: //-
                    nVirtualKey = 0x2D;
                    break;
                case 0xBB: //=
                    nVirtualKey = 0x2E;
                    break;
                case 0xDC: //backslash
                    nVirtualKey = 0x31;
                    break;
                case 0xDB: //[
                    nVirtualKey = 0x2F;
                    break;
                case 0xDD: //]
                    nVirtualKey = 0x30;
                    break;
                case 0xBA: //;
                    nVirtualKey = 0x33;
                    break;
                case 0xDE: //'
                    nVirtualKey = 0x34;
                    break;
                case 0xBC: //,
                    nVirtualKey = 0x36;
                    break;
                case 0xBE: //.
                    nVirtualKey = 0x37;
                    break;
                case 0xBF: ///
                    nVirtualKey = 0x38;
                    break;
                case 0xC0: //`
                    nVirtualKey = 0x35;
                    break;
            }
            // Stays 0 when nKey matched no case, and SET reports then carry 0 for that slot.
            return nVirtualKey;
        }   
        //To represent APIs of keyboard mapping in order to tunigh legibility for displaying   
        private string getVisibleCharacter(byte unModify, int wVK)
        {
            // Builds display text from a modifier bitmask and a virtual-key code. Modifier
            // prefixes come first, in a fixed order, followed by the key's name.
            string strWxtractCharacter = "";	//Only return character
	        string strAccumulator = "";			//All character for display
            // Bit 1 is Ctrl, bit 4 is Alt, bit 2 is Shift and bit 8 is the Windows key, the same
            // layout that buildModifierString_setProperBits writes.
            System.Int32 bCtrl = (unModify & 1) == 0 ? 0 : 1;
	        System.Int32 bAlt = (unModify & 4) == 0 ? 0 : 1; 
	        bool bExtended = bAlt == 0 ? false : true;
            Boolean bShift = (unModify & 2) == 0 ? false : true; 
	        Boolean bSuperKey = (unModify & 8) == 0 ? false : true;
            // Tests the same bit as bSuperKey, so "Wnd+" is added at most once.
            Boolean bL_SuperKey = ( unModify & 8 ) == 0 ? false : true;
	        // The prefixes always appear as Shift, Ctrl, Alt, Wnd, whatever order the keys were
	        // pressed in. Example: modifier 0x05 with key 0x74 gives "Ctrl+Alt+F5".
	        if ( bShift ) strAccumulator += "Shift+";
	        if ( bCtrl != 0 ) strAccumulator += "Ctrl+";
	        if ( bExtended ) strAccumulator += "Alt+";
	        if ( bSuperKey || bL_SuperKey) strAccumulator += "Wnd+";
	        switch ( wVK )
	        {
	        case 0x08: strWxtractCharacter = "Backspace"; break;
	        case 0x09: strWxtractCharacter = "Tab"; break;
	        case 0x0D: strWxtractCharacter = "Enter"; break;
	        case 0x13: strWxtractCharacter = "Pause"; break;
	        case 0x14: strWxtractCharacter = "Caps Lock"; break;
	        case 0x1B: strWxtractCharacter = "Esc"; break;
	        case 0x20: strWxtractCharacter = "Space"; break;
	        case 0x21: strWxtractCharacter = "Page Up"; break;
	        case 0x22: strWxtractCharacter = "Page Down"; break;
	        case 0x23: strWxtractCharacter = "End"; break;
	        case 0x24: strWxtractCharacter = "Home"; break;
	        case 0x25: strWxtractCharacter = "Left"; break;
	        case 0x26: strWxtractCharacter = "Up"; break;
	        case 0x27: strWxtractCharacter = "Right"; break;
	        case 0x28: strWxtractCharacter = "Down"; break;
	        case 0x2D: strWxtractCharacter = "Ins"; break;
	        case 0x2E: strWxtractCharacter = "Del"; break;
	        case 0x2C: strWxtractCharacter = "Print Screen"; break;

	        // Both 0x5B and 0x5C are shown as "Windows".
	        case 0x5C:	strWxtractCharacter = "Windows";	break;
	        case 0x5B:	strWxtractCharacter = "Windows";	break;

	        case 0x60: strWxtractCharacter = "Num 0"; break;
	        case 0x61: strWxtractCharacter = "Num 1"; break;
	        case 0x62: strWxtractCharacter = "Num 2"; break;
	        case 0x63: strWxtractCharacter = "Num 3"; break;
	        case 0x64: strWxtractCharacter = "Num 4"; break;
	        case 0x65: strWxtractCharacter = "Num 5"; break;
	        case 0x66: strWxtractCharacter = "Num 6"; break;
	        case 0x67: strWxtractCharacter = "Num 7"; break;
	        case 0x68: strWxtractCharacter = "Num 8"; break;
	        case 0x69: strWxtractCharacter = "Num 9"; break;
	        case 0x6A: strWxtractCharacter = "Num *"; break;
	        case 0x6B: strWxtractCharacter = "Num +"; break;
	        case 0x6D: strWxtractCharacter = "Num -"; break;
	        case 0x6E: strWxtractCharacter = "Num ."; break;
	        case 0x6F: strWxtractCharacter = "Num /"; break;
	        case 0x70: strWxtractCharacter = "F1"; break;
	        case 0x71: strWxtractCharacter = "F2"; break;
	        case 0x72: strWxtractCharacter = "F3"; break;
	        case 0x73: strWxtractCharacter = "F4"; break;
	        case 0x74: strWxtractCharacter = "F5"; break;
	        case 0x75: strWxtractCharacter = "F6"; break;
	        case 0x76: strWxtractCharacter = "F7"; break;
	        case 0x77: strWxtractCharacter = "F8"; break;
	        case 0x78: strWxtractCharacter = "F9"; break;
	        case 0x79: strWxtractCharacter = "F10"; break;
	        case 0x7A: strWxtractCharacter = "F11"; break;
	        case 0x7B: strWxtractCharacter = "F12"; break;
	        case 0x90: strWxtractCharacter = "Num Lock"; break;
	        case 0x91: strWxtractCharacter = "Scroll"; break;
	        case 0xBB: strWxtractCharacter = "="; break;
	        case 0xBA: strWxtractCharacter = ";"; break;
	        case 0xBC: strWxtractCharacter = ","; break;
	        case 0xBD: strWxtractCharacter = "-"; break;
	        case 0xBE: strWxtractCharacter = "."; break;
	        case 0xBF: strWxtractCharacter = "/"; break;
	        case 0xDB: strWxtractCharacter = "["; break;
	        case 0xDC: strWxtractCharacter = @"\"; break;
	        case 0xDD: strWxtractCharacter = "]"; break;
	        case 0xDE: strWxtractCharacter = "'"; break;
	        case 0xC0: strWxtractCharacter = "~"; break; 
            // For other codes the character with that code is used. Letter and digit virtual-key
            // codes equal their ASCII codes, so 0x41 shows as "A" and 0x37 as "7".
            default: strWxtractCharacter = Convert.ToChar(wVK).ToString(); break;
	        }
	        strAccumulator += strWxtractCharacter;
	        return strAccumulator;
        }
        /// <summary>
        /// Recomputes the slot's modifier bits from the live keyboard state, so they reflect only
        /// the keys held during the current key-down. An out-of-range idx returns an empty string
        /// and changes nothing.
        /// </summary>
        private string buildModifierString_setProperBits(int idx)
        {
            if (idx < 0 || idx >= NO_OF_KEYS_CHANGE)
                return "";
			string ssAccumulate = "";
			// Cleared first so that bits from an earlier press, including the 0x08 added for a
			// lone Windows key, do not carry over.
			m_ucSetModifyKey[idx] = 0x0;
			if ( (System.Windows.Input.Keyboard.IsKeyDown( System.Windows.Input.Key.LeftCtrl )) || 
				(System.Windows.Input.Keyboard.IsKeyDown( System.Windows.Input.Key.RightCtrl)) )
            {
                // Incrementing from zero sets the Ctrl bit, 1.
                m_ucSetModifyKey[idx]++;
                ssAccumulate += "Ctrl+";
            }
			if ( (System.Windows.Input.Keyboard.IsKeyDown( System.Windows.Input.Key.LeftShift )) || 
				(System.Windows.Input.Keyboard.IsKeyDown( System.Windows.Input.Key.RightShift)) )
            {
                m_ucSetModifyKey[idx] += 0x2; 
                ssAccumulate += "Shift+"; 
            }
			// Key.System is included because WPF reports keys pressed together with Alt as
			// Key.System.
			if ( (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt)) ||
				(System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightAlt)) || 
                (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.System)) )
            {
                m_ucSetModifyKey[idx] += 0x4;       
                ssAccumulate += "Alt+"; 
            }
			if ( (System.Windows.Input.Keyboard.IsKeyDown( System.Windows.Input.Key.LWin )) || 
				(System.Windows.Input.Keyboard.IsKeyDown( System.Windows.Input.Key.RWin)) )
            { 
                m_ucSetModifyKey[idx] += 0x8; 
                ssAccumulate += "Wnd+";
            }
            return ssAccumulate;
        }	
        /// <summary>
        /// Returns false for keys that only act as modifiers, so that a press of Shift, Ctrl, Alt,
        /// Windows or System alone is never recorded as the slot's key.
        /// </summary>
        private bool allowDisplay(Key e)
        {
            bool bAllow = true;
            // LeftShift to RightAlt covers Shift, Ctrl and Alt on both sides, and LWin to RWin
            // covers both Windows keys in the Key enumeration.
            if((e >= System.Windows.Input.Key.LWin && e <= System.Windows.Input.Key.RWin) || 
				(e >= System.Windows.Input.Key.LeftShift && e <= System.Windows.Input.Key.RightAlt) ||
                e == System.Windows.Input.Key.System)
            {
                bAllow = false;
            }
            else
            {
                bAllow = true;
            }
            return bAllow;
        }
        /// <summary>
        /// Key-up is swallowed so that the box does not react to releases; only the key-down
        /// handler changes its text.
        /// </summary>
        private void textBoxLeftFirst_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Typed text is swallowed so that characters never go into the box; the box text is set
        /// only by code.
        /// </summary>
        private void textBoxLeftFirst_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Same swallowing as the first box, applied to the second slot.
        /// </summary>
        private void textBoxRightFirst_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
        }
        private void textBoxRightFirst_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = true;
        }
        private void textBoxLeftSecond_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
        }
        private void textBoxLeftSecond_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = true;
        }
        private void textBoxRightSecond_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
        }
        private void textBoxRightSecond_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = true;
        }
        private void textBoxRightThird_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
        }
        private void textBoxRightThird_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Records one key press for a slot: it resolves the real key, skips modifier-only presses,
        /// stores the virtual-key code, recomputes the modifier bits and rewrites the box text. All
        /// five boxes share this handler and differ only in tb and idx.
        /// </summary>
        private void commonKeyDownHandler(System.Windows.Input.KeyEventArgs e, System.Windows.Controls.TextBox tb, int idx)
        {
            System.Windows.Input.Key key = e.Key;
			// Cleared before anything else, so after a modifier-only press the slot's key stays 0
			// until a non-modifier key arrives.
			m_ucSetKeyValue[idx] = 0x0;
            // A key-down for Alt arrives as Key.System with SystemKey set to Alt. It is remembered
            // and returned without setting Handled.
            if (e.SystemKey == System.Windows.Input.Key.LeftAlt || e.SystemKey == System.Windows.Input.Key.RightAlt)
            {
                altPressed = true;
                return;
            }
            else if (altPressed && e.Key == Key.System)
            {
                // With Alt held, the next key also arrives as Key.System, and the real key is in
                // SystemKey; for example, Alt+F5 yields F5 here.
                altPressed = false;
                key = e.SystemKey;
            }
            // A modifier-only press leaves the box text unchanged. Key.System without a preceding
            // Alt key-down also ends here.
            if (!(allowDisplay(key)))
            {
                if ((key == System.Windows.Input.Key.LWin) || (key == System.Windows.Input.Key.RWin))
                {
                    // Each Windows-key press adds 0x08 to the slot's modifier. The next recorded
                    // key replaces these bits, because buildModifierString_setProperBits resets
                    // them.
                    m_ucSetModifyKey[idx] += 0x08;
                }
                return;
            }
            tb.Text = "";
            // The virtual-key code is stored as a byte; for example, Key.F5 becomes 0x74.
            m_ucSetKeyValue[idx] = (byte)System.Windows.Input.KeyInterop.VirtualKeyFromKey(key);
            // Runs after the key value is stored, and its returned string is not used here; only
            // the modifier bits it writes to the array matter.
            buildModifierString_setProperBits(idx);
            tb.Text = getVisibleCharacter(m_ucSetModifyKey[idx], m_ucSetKeyValue[idx]);
            // Marking the event handled stops the box's default key processing, such as caret
            // movement or Backspace editing.
            e.Handled = true;
        }
        /// <summary>
        /// Routes this box's key-downs to the shared handler with slot index 0.
        /// </summary>
        private void textBoxLeftFirst_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            commonKeyDownHandler(e, textBoxLeftFirst, idxTextBoxLeftFirst);
        }
        private void textBoxRightFirst_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            commonKeyDownHandler(e, textBoxRightFirst, idxTextBoxRightFirst);
        }
        private void textBoxLeftSecond_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            commonKeyDownHandler(e, textBoxLeftSecond, idxTextBoxLeftSecond);
        }
        private void textBoxRightSecond_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            commonKeyDownHandler(e, textBoxRightSecond, idxTextBoxRightSecond);
        }
        /// <summary>
        /// Routes this box's key-downs to the shared handler with the last slot index, 4.
        /// </summary>
        private void textBoxRightThird_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            commonKeyDownHandler(e, textBoxRightThird, idxTextBoxRightThird);
        }
    }
}
