/*
 * Runs the settings window for a USB HID device. It finds and opens the device, turns its key
 * reports into pointer actions, and keeps each setting in step across the previews, the pointer
 * forms and the current user's registry. Device reports arrive on the HID read callback, wait on
 * Read_flag, move to the UI thread with BeginInvoke and end in DetectPressButton, which switches
 * pointer modes or drives the zoom forms. Connecting builds zoomCloser, pointerView and
 * zoomPointer in that order and disconnecting closes and nulls them, so handlers that touch those
 * fields depend on a connected device. Settings are read from the registry in the constructor and
 * written back by the Deactivate handler.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using HidLibrary;
using Microsoft.Win32;

namespace Pointer {
    /* Windows main form */
    public partial class FormMain : Form {
        /// <summary>
        /// Win32 call that sets (true) or clears (false) the swapped left/right mouse button state;
        /// the constructor clears it and the Exit menu restores it.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SwapMouseButton(bool fSwap);

        /// <summary>
        /// Mode numbers double as indices into the comboBoxMenu items (SetText adds Circle, Custom,
        /// Spotlight, Magnifier, ZoomPointer in that order) and into quickMode, so they must stay
        /// 0..4 and match that order.
        /// </summary>
        public const int MODE_CIRCLE = 0;
        public const int MODE_SPOTLIGHT = 2;
        public const int MODE_MAGNIFIER = 3;
        public const int MODE_CUSTOMPOINTER = 1;
        public const int MODE_ZOOMPOINTER = 4;
        
        /// <summary>
        /// Set when the system had swapped mouse buttons at startup; the constructor unswaps them
        /// and the Exit menu swaps them back once.
        /// </summary>
        private bool needToMouseSwapBack;
        /* if true, ignore key input */
        private bool ignoreKeyInput;
        /* if cursor is on pointer */
        private bool cursorOnCircle;
        /* Pointer view form */
        private FormPointerView pointerView;
        /* Magnifier class */
        private MagnifierGlass magnifier;
        /* Quick mode setting */
        private bool[] quickMode = {true, false, false, false, false};

        /// <summary>
        /// Per-mode flags returned by getCursorOnOption and handed to ShowPointer after a
        /// quick-mode switch.
        /// </summary>
        private bool cursorOnMagnifier = true;
        private bool cursorOnSpotlight = true;
        private bool cursorOnCustom = true;
        /// <summary>
        /// Replaced with a new instance on each connect; it is shown while zoom mode is armed but
        /// the zoom window is closed.
        /// </summary>
        private FormZoomCloser zoomCloser = new FormZoomCloser();
        /// <summary>
        /// One instance for the form's lifetime; its button click is subscribed on connect and
        /// unsubscribed on disconnect, so exitZoom runs once per click.
        /// </summary>
        private FormZoomExit zoomexit = new FormZoomExit();
        private FormZoomPointer zoomPointer;
        /// <summary>
        /// Folder that the constructor creates and that the custom-image file dialog opens in,
        /// resolved with Path.GetFullPath when used.
        /// </summary>
        public string destPath = Application.StartupPath + "../../Custom_Image";
        /// <summary>
        /// Zoom level 1..4, passed to zoomPointer through resizeZoomValue and saved as ZoomScope;
        /// Form1_Load highlights the matching button.
        /// </summary>
        public int zoomValue = 2;
        /// <summary>
        /// Last key code seen by DetectPressButton; the initial value matches none of the handled
        /// codes, so the first 14 is never taken as a repeat.
        /// </summary>
        private byte prevKey = 0xFF;
        /// <summary>
        /// Passed to SelectPanel to hide every mode panel, since no case there matches -1.
        /// </summary>
        private const int MODE_ALL_OFF = -1;
        
        /// <summary>
        /// Windows message sent when devices arrive or leave; WndProc uses it to retry
        /// ConnectDevice.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x219;
        /// <summary>
        /// Raw input info command that asks GetRawInputDeviceInfo for the device name string.
        /// </summary>
        private const uint RIDI_DEVICENAME = 0x20000007;
        /// <summary>
        /// True only between a successful ConnectDevice and DisconnectDevice; it gates report
        /// handling and the mouse-move handlers that touch pointerView.
        /// </summary>
        private bool IsDeviceConnected;
        /// <summary>
        /// Starts false; ReadProcess waits until it becomes true, which Form1_Load or the end of
        /// IsNewUpdateAvailble sets, and IsNewUpdateAvailble stops reading early once it is set.
        /// </summary>
        private bool Read_flag;
        
        public string fileName;
        public string nowpath;
        public string destFile;
        public string Updatemessage;
        public string ZoomMessage;
        /// <summary>
        /// The opened HID interface; replaced in ConnectDevice and disposed in WndProc before a
        /// reconnect.
        /// </summary>
        private HidDevice device;
        /// <summary>
        /// Zoom pen colour used by the preview and saved in the registry as an ARGB int.
        /// </summary>
        public Color PenColor;

        /// <summary>
        /// Signature used to BeginInvoke ReadHandler on the UI thread.
        /// </summary>
        public delegate void ReadHandlerDelegate(HidReport report);

        /// <summary>
        /// Runs the splash form in its own message loop; the constructor calls it on a separate
        /// thread so the main form is not blocked.
        /// </summary>
        public void startSplashScreen() {
            Application.Run(new FormSplashScreen());
        }

        /// <summary>
        /// Order matters: the splash thread starts first, InitializeComponent must come before
        /// LoadRegistry because that fills the controls, and ConnectDevice runs after the settings
        /// are loaded so pointerViewConnected and ChangeMode see the restored values.
        /// </summary>
        public FormMain() {
            var t = new Thread(startSplashScreen);
            t.Start();
            
            this.WindowState = FormWindowState.Minimized;
            InitializeComponent();

            // If the system had the buttons swapped, switch them back to normal and remember to
            // restore them on exit.
            if (SystemInformation.MouseButtonsSwapped) {
                needToMouseSwapBack = true;
                SwapMouseButton(false);
            }
            // Created before LoadRegistry and ConnectDevice because each FormPointerView built on
            // connect receives this one shared instance.
            magnifier = new MagnifierGlass(this);
            LoadRegistry();
            
            pictureSample.SendToBack();
            // Start with the plug-in prompt visible; pointerViewConnected hides it if a device is
            // found.
            ShowUSBConnectImage();
            try {
                // CreateDirectory does nothing when the folder already exists; any failure is only
                // written to the console.
                Directory.Exists(destPath);
                Directory.CreateDirectory(destPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("The process failed: {0}", ex.ToString());
            }
            // One attempt at startup; later attempts come from WndProc on device-change messages.
            ConnectDevice();
            
            // Refit the zoom window and move the closer when monitors or resolution change.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged +=
            new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// Waits MS milliseconds while pumping UI messages with DoEvents so the form keeps
        /// responding, e.g. Delay(500) loops until the clock passes the start time plus 500 ms and
        /// returns the time it stopped.
        /// </summary>
        private static DateTime Delay(int MS) {
            DateTime ThisMoment = DateTime.Now;
            TimeSpan duration = new TimeSpan(0, 0, 0, 0, MS);
            DateTime AfterWards = ThisMoment.Add(duration);
            while (AfterWards >= ThisMoment) {
                Application.DoEvents();
                ThisMoment = DateTime.Now;
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Checks a remote document for a newer build. Nodes are counted in document order, each
        /// start tag, end tag and non-matching text node adding one, and the text met when the
        /// count is 82 is taken as the version. Its dots are removed and the result is compared
        /// with the local value, e.g. "1.1.14" becomes 1114, which is above 1113 and prompts the
        /// user.
        /// </summary>
        public void IsNewUpdateAvailble() {
            if (IsInternetConnected()) {
                int Version = 1113;
                int VersionCheck = 0;
                XmlTextReader reader = new XmlTextReader("https://vendor.example/programfiles/imagepointer/window/300Y/X-PointerV2.html");
                // No external resources are resolved while the remote document is read.
                reader.XmlResolver = null;
                while (reader.Read()) {
                    // The check has already finished elsewhere, so stop reading.
                    if (Read_flag) break;
                    switch (reader.NodeType) {
                        case XmlNodeType.Element:
                            VersionCheck++;
                            break;
                        case XmlNodeType.Text:
                            // Only the text node at this counted position holds the version; other
                            // text nodes advance the counter just as tags do.
                            if (VersionCheck == 82) {
                                string[] a = reader.Value.Split(new char[] {'.'});
                                string tmp = string.Join("", a);
                                int serverVersion = int.Parse(tmp);
                                // Two specific version values never trigger the prompt, even when
                                // they are higher.
                                if (serverVersion > Version && serverVersion != 11012 && serverVersion != 11013) {
                                    Updatemessage = StringLib.MessageText;
                                    DialogResult result = MessageBox.Show(Updatemessage, "Program Update",
                                        MessageBoxButtons.YesNo);
                                    if (result == DialogResult.Yes) {
                                        // Yes opens an installer URL built from the same version
                                        // text and then ends the process at once.
                                        System.Diagnostics.Process.Start(
                                            "https://vendor.example/programfiles/imagepointer/window/300Y/X-PointerV2_" +
                                            reader.Value + ".exe");
                                        Application.ExitThread();
                                        Environment.Exit(0);
                                    }
                                }

                                // Mark the check as done so ReadProcess stops waiting, whether or
                                // not an update was offered.
                                Read_flag = true;
                                reader.Close();
                                return;
                            }
                            VersionCheck++;
                            break;
                        case XmlNodeType.EndElement:
                            VersionCheck++;
                            break;
                    }
                }
                reader.Close();
            }

            // Reached when offline or when the document has no text at the counted position; it
            // still releases ReadProcess.
            Read_flag = true;
        }

        /// <summary>
        /// Returns true only if the probe page returns the exact expected text and the probe host's
        /// first resolved address equals the fixed value; any network or DNS exception counts as
        /// offline.
        /// </summary>
        public bool IsInternetConnected() {
            try {
                using (WebClient webClient = new WebClient()) {
                    if (webClient.DownloadString("http://www.msftncsi.com/ncsi.txt") != "Microsoft NCSI") {
                        return false;
                    }
                }

                IPHostEntry host = Dns.GetHostEntry("dns.msftncsi.com");
                if (host.AddressList.Count() < 0 || host.AddressList[0].ToString() != "131.107.255.255") {
                    return false;
                }
            }
            catch (Exception e) {
                Console.WriteLine(e + "###");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the first enumerated HID interface with these vendor and product ids whose path
        /// contains mi_02, then opens it only if the character at index 21 of its product string
        /// matches one of two accepted codes. The product string is built from the non-zero bytes
        /// only, so it must keep at least 22 of them for that index to exist. On success it
        /// subscribes to removal, starts the first asynchronous read and builds the pointer forms.
        /// </summary>
        private void ConnectDevice() {
            var devicesR = HidDevices.Enumerate(0x0EBC, new int[] {0x2501, 0});

            foreach (var d in devicesR.ToArray()) {
                if (d.DevicePath.Contains("mi_02")) {
                    device = d;
                    break;
                }
            }

            if (device != null) {
                byte[] Product;
                device.ReadProduct(out Product);
                string str = "";
                foreach (byte k in Product) {
                    if (k > 0) str = str + (char) k;
                }

                // The char widens to its numeric code, which is compared with the two numbers
                // below.
                int version = str.ToCharArray()[21];

                if (version == 55 || version == 56) {
                    device.OpenDevice();
                    // Turns on device event monitoring so that Removed is raised.
                    device.MonitorDeviceEvents = true;
                    device.Removed += Device_Removed;
                    // Arms the first read; each later read is re-armed by ReadHandler.
                    device.ReadReport(ReadProcess);
                    IsDeviceConnected = true;
                    pointerViewConnected();
                }
            }
        }

        /// <summary>
        /// Closes the handle but keeps the device object; WndProc disposes it before the next
        /// ConnectDevice.
        /// </summary>
        private void DisconnectDevice() {
            device.CloseDevice();
            IsDeviceConnected = false;
            pointerViewDisconnected();
        }

        /// <summary>
        /// The removal event can arrive off the UI thread, so it re-posts itself with BeginInvoke
        /// and DisconnectDevice and the form teardown run on the UI thread.
        /// </summary>
        private void Device_Removed() {
            if (InvokeRequired) {
                BeginInvoke(new Action(Device_Removed));
                return;
            }

            DisconnectDevice();
        }

        /// <summary>
        /// Read callback, run off the UI thread. It drops reports after a disconnect, spins until
        /// Read_flag is set by Form1_Load or the update check, then queues ReadHandler on the UI
        /// thread.
        /// </summary>
        private void ReadProcess(HidReport report) {
            if (!IsDeviceConnected) return;
            while (Read_flag == false) {
            }

            BeginInvoke(new ReadHandlerDelegate(ReadHandler), new object[] {report});
        }

        /* Receive data from mouse */
        private void ReadHandler(HidReport report) {
            // When byte 4 holds 10, that value replaces byte 0, so it reaches DetectPressButton
            // through the same slot as the other key codes.
            byte[] data = report.Data;
            if (data[4] == 10) {
                data[0] = data[4];
            }

            DetectPressButton(data[0]);
            // Re-arms the asynchronous read; each report handled here starts the wait for the next
            // one.
            device.ReadReport(ReadProcess);
        }

        /* process event from application wide */
        public void DetectPressButton(byte _key) {
            // Routes one key code. When zoom mode is armed (zoomKey), only 8 counts, and it
            // toggles between the open zoom window and the closer button. Otherwise, when zoomout
            // is set: 10 closes a stay-on magnifier that is showing; 8 does the same or else
            // cycles quick modes; 14 shows the pointer and starts the auto-hide timer, and a
            // repeated 14 only restarts it; 15 hides the pointer or turns a stay-on magnifier on.
            // Keys are ignored while ignoreKeyInput is set.
            if (IsDeviceConnected) {
                if (ignoreKeyInput) return;
                // Zoom mode armed by ChangeMode(MODE_ZOOMPOINTER): key 8 opens or closes the zoom
                // window.
                if (zoomPointer.zoomKey) {
                    if (_key == 8) {
                        // Opening: hide the closer, size the window for zoomValue and show the
                        // exit button at the top right of the mouse's screen.
                        if (!zoomPointer.zoomMode) {
                            zoomCloser.Hide();
                            zoomPointer.zoomMode = true;
                            zoomPointer.resizeZoomValue(zoomValue);
                            zoomPointer.setZoomWindow(zoomValue);
                            zoomexit.Show();
                            Console.WriteLine("exit 크기 가로 ==> " + zoomexit.Size.Width + "세로 --> " +
                                              zoomexit.Size.Height);
                            DecideZoomExitLoc();
                        }
                        //ZoomPointer OFF
                        else {
                            // Closing: put the closer back at its screen position and hide the
                            // zoom window and the exit button.
                            zoomCloser.Show();
                            DecidezoomCloserLoc();
                            zoomPointer.zoomMode = false;
                            zoomPointer.hideZoomWindow();
                            zoomexit.Hide();
                        }
                    }
                }
                else if (!zoomPointer.zoomKey && zoomPointer.zoomout) {
                    if (_key == 10) {
                        timerAutoHide.Enabled = false;
                        prevKey = _key;
                        if (pointerView.getPointerMode() == MODE_MAGNIFIER
                            && pointerView.getMagnifierStayOnEnabled()
                            && pointerView.getIsMagnifierOn()) {
                            Console.WriteLine("click");
                            pointerView.setIsMagnifierOn(false);
                            pointerView.HidePointer();
                        }
                    }
                    else if (_key == 8) {
                        // Keys 10, 8 and 15 stop the auto-hide timer; only the 14 branches restart
                        // it.
                        timerAutoHide.Enabled = false;
                        prevKey = _key;
                        // First, magnifier setting
                        if (pointerView.getPointerMode() == MODE_MAGNIFIER
                            && pointerView.getMagnifierStayOnEnabled()
                            && pointerView.getIsMagnifierOn()) {
                            pointerView.setIsMagnifierOn(false);
                            pointerView.HidePointer();
                        }
                        else {
                            timerAutoHide.Enabled = false;
                            prevKey = _key;
                            handleQuickModeButtonClick();
                        }
                    }
                    else if (prevKey == _key && _key == 14) {
                        timerAutoHide.Enabled = false;
                        timerAutoHide.Enabled = true;
                    }
                    else {
                        // Record the key before acting, so a following identical 14 is seen as a
                        // repeat.
                        prevKey = _key;
                        // 15 ends a press: a stay-on magnifier is switched on instead of hidden,
                        // and every other mode hides the pointer.
                        if (_key == 15) {
                            timerAutoHide.Enabled = false;
                            if (pointerView.getPointerMode() == MODE_MAGNIFIER
                                && pointerView.getMagnifierStayOnEnabled())
                                pointerView.setIsMagnifierOn(true);
                            else pointerView.HidePointer();
                        }
                        else if (_key == 14) {
                            // Show the form, and unless a stay-on magnifier is already on, start a
                            // fresh auto-hide countdown and show the pointer.
                            pointerView.Show();
                            if (pointerView.getPointerMode() == MODE_MAGNIFIER
                                && pointerView.getMagnifierStayOnEnabled()
                                && pointerView.getIsMagnifierOn()) {
                            }
                            else {
                                timerAutoHide.Enabled = false;
                                timerAutoHide.Enabled = true;
                                pointerView.ShowPointer(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// base.WndProc runs first so normal message handling is unchanged. On any device change
        /// while disconnected, a stale device object is disposed and enumeration runs again; while
        /// connected the message is ignored, because removal comes through Device_Removed.
        /// </summary>
        protected override void WndProc(ref Message m) {
            base.WndProc(ref m);
            if (m.Msg == WM_DEVICECHANGE) {
                if (!IsDeviceConnected) {
                    if (device == null) {
                        ConnectDevice();
                    }
                    else {
                        device.Dispose();
                        device = null;
                        ConnectDevice();
                    }
                }
            }
        }

        /* After every setting has done, switch a proper pointer. */
        private void pointerViewConnected() {
            // Builds the per-connection forms in dependency order: a fresh zoomCloser, then
            // pointerView with the shared magnifier, then zoomPointer, which takes both and this
            // form. The options are enabled and ChangeMode runs last, because it uses zoomPointer
            // and zoomCloser.
            HideUSBConnectImage();
            // A new closer for each connection, with its click handler attached here; the previous
            // one was closed in pointerViewDisconnected.
            zoomCloser = new FormZoomCloser();
            zoomCloser.Hide();
            zoomCloser.buttonZoomCloser.MouseClick += closeZoom;
            // Paired with the unsubscribe in pointerViewDisconnected, so repeated reconnects keep
            // one handler on the long-lived zoomexit.
            zoomexit.buttonZoomExit.MouseClick += exitZoom;
            DecidezoomCloserLoc();
            pointerView = new FormPointerView(magnifier);
            pointerView.Show();
            pointerView.StartFromtheCenter = checkBoxAlwaysStart.Checked;
            pointerView.setMagnifierStayOnEnabled(checkBoxMagnifierStayOn.Checked);
            notifyIcon.Icon = Properties.Resources.enable;
            Icon = Properties.Resources.enable;
            pointerView.ChangeSmoothly = checkBoxSmooth.Checked;
            zoomPointer = new FormZoomPointer(pointerView, zoomCloser, this);
            zoomPointer.Hide();
            /* They are disabled before are they are connected. */
            comboBoxMenu.Enabled = true;
            Settings.Enabled = true;
            checkBoxCustomPointer.Enabled = true;
            checkBoxMagnifier.Enabled =
            checkBoxSpotlight.Enabled =
            checkBoxZoomPointer.Enabled =
            comboBoxLanguage.Enabled =
            checkBoxAlwaysStart.Enabled =
                checkBoxStartUp.Enabled = true;
            pictureSample.Show();
            ChangeMode(comboBoxMenu.SelectedIndex);
        }

        private void pointerViewDisconnected() {
            /* They are disabled before are they are connected. */
            Settings.Enabled = false;
            // Reverses pointerViewConnected: it disables the options, closes and nulls the
            // per-connection forms, turns the magnifier off and shows the plug-in prompt.
            // Afterwards pointerView, zoomPointer and zoomCloser are null, so code that uses them
            // checks IsDeviceConnected or catches the exception.
            comboBoxMenu.Enabled = false;
            checkBoxCustomPointer.Enabled = false;
            checkBoxMagnifier.Enabled =
            checkBoxSpotlight.Enabled =
            checkBoxZoomPointer.Enabled =
            comboBoxLanguage.Enabled =
            checkBoxAlwaysStart.Enabled =
                checkBoxStartUp.Enabled = false;
            pictureSample.Hide();
            pictureBoxCustom.Hide();
            zoomPointer.Close();
            zoomPointer = null;
            zoomexit.buttonZoomExit.MouseClick -= exitZoom;
            zoomCloser.Close();
            zoomCloser = null;
            magnifier.MagnifierOff();
            pointerView.Close();
            pointerView = null;
            notifyIcon.Icon = Properties.Resources.disable;
            Icon = Properties.Resources.disable;
            ShowUSBConnectImage();
        }

        private void controlPointerView(bool xPointerConnected) {
            // Picks its branch from IsDeviceConnected: when connected it builds a new pointerView
            // and applies the selected mode; otherwise it closes the current one and shows the
            // plug-in prompt.
            if (IsDeviceConnected) {
                HideUSBConnectImage();
                pointerView = new FormPointerView(magnifier);
                pointerView.Show();
                notifyIcon.Icon = Properties.Resources.enable;
                Icon = Properties.Resources.enable;
                pointerView.ChangeSmoothly = checkBoxSmooth.Checked;
                comboBoxMenu.Enabled = true;
                pictureSample.Show();
                ChangeMode(comboBoxMenu.SelectedIndex);
            }
            else {
                comboBoxMenu.Enabled = false;
                pictureSample.Hide();
                pictureBoxCustom.Hide();
                pointerView.Close();
                notifyIcon.Icon = Properties.Resources.disable;
                Icon = Properties.Resources.disable;
                ShowUSBConnectImage();
            }
        }

        private void ShowUSBConnectImage() {
            // Hides the mode panels and lays out the receiver image and both prompt labels from
            // the form size. E.g. a 500x600 form gives a 400x400 image at (50, 60), and both
            // labels 500 wide and 50 high at y = 60 + 420 = 480.
            panelCircle.Visible = false;
            panelSpotlight.Visible = false;
            panelMagnifier.Visible = false;
            panelCustom.Visible = false;
            panelZommin.Visible = false;
            int WH = (int) (Size.Width * 0.8);
            pictureBoxCustom.Size = new Size(WH, WH);
            pictureBoxCustom.Location = new Point((Size.Width - WH) / 2, (int) (Size.Height * 0.1));
            pictureBoxCustom.BackColor = Color.Transparent;
            pictureBoxCustom.Image = Properties.Resources.XPR_AT300;
            pictureBoxCustom.Show();
            int WIDTH = Size.Width;
            int HEIGHT = (int) (WIDTH * 0.1);
            labelInfo.Size = new Size(WIDTH, HEIGHT);
            labelInfo.Location = new Point((Size.Width - WIDTH) / 2,
                pictureBoxCustom.Location.Y + (int) (pictureBoxCustom.Size.Height * 1.05));
            labelInfo.Show();
            labelInfo2.Size = new Size(WIDTH, HEIGHT);
            labelInfo2.Location = new Point((Size.Width - WIDTH) / 2,
                pictureBoxCustom.Location.Y + (int) (pictureBoxCustom.Size.Height * 1.05));
            labelInfo2.Show();
        }

        private void HideUSBConnectImage() {
            // Undoes ShowUSBConnectImage; ChangeMode restores the mode panel later through
            // SelectPanel.
            pictureBoxCustom.Hide();
            labelInfo.Hide();
            labelInfo2.Hide();
        }

        private void SetRegistry() {
            // Writes every current setting under the current user's software key, creating the
            // subkeys if they are missing. QuickModeZoomPointer is stored inverted (checked writes
            // 0), and LoadRegistry reads it the same inverted way, so the two must change
            // together.
            RegistryKey CUKey = Registry.CurrentUser;
            RegistryKey sw = CUKey.OpenSubKey("Software", true);
            RegistryKey cht = sw.CreateSubKey("RenmeroTechnology");
            RegistryKey pnt = cht.CreateSubKey("Pointer");
            // The value names here must match the ones LoadRegistry reads.
            pnt.SetValue("Mode", comboBoxMenu.SelectedIndex);
            pnt.SetValue("CircleSize", trackBarCircleSize.Value);
            pnt.SetValue("CircleThickness", trackBarCircleThickness.Value);
            pnt.SetValue("CircleOpacity", trackBarCircleOpacity.Value);
            pnt.SetValue("SpotlightSize", trackBarSpotlightSize.Value);
            pnt.SetValue("SpotlightOpacity", trackBarSpotlightOpacity.Value);
            pnt.SetValue("SpotlightSmooth", checkBoxSmooth.Checked ? 1 : 0);
            pnt.SetValue("MagnifierSize", trackBarMagnifierSize.Value);
            pnt.SetValue("MagnifierMagnification", trackBarMagnifierMagnification.Value);
            pnt.SetValue("MagnifierStayOn", checkBoxMagnifierStayOn.Checked ? 1 : 0);
            pnt.SetValue("CustomSize", trackBarCustomSize.Value);
            // Stores the dialog's last chosen file, which is empty when none was picked.
            pnt.SetValue("CustomFile", openFileDialog.FileName);
            pnt.SetValue("CustomOpacity", trackBarCustomOpacity.Value); // #2384 opacity
            pnt.SetValue("ColorR", (int) btnCircleColor.BackColor.R);
            pnt.SetValue("ColorG", (int) btnCircleColor.BackColor.G);
            pnt.SetValue("ColorB", (int) btnCircleColor.BackColor.B);
            pnt.SetValue("Language", comboBoxLanguage.SelectedIndex);
            pnt.SetValue("StartFromTheCenter", checkBoxAlwaysStart.Checked ? 1 : 0);
            pnt.SetValue("ZoomScope", zoomValue);
            pnt.SetValue("PenWidth", trackBarZoomScope.Value);
            pnt.SetValue("PenColor", PenColor.ToArgb());
            pnt.SetValue("QuickModeSpotlight", checkBoxSpotlight.Checked ? 1 : 0);
            pnt.SetValue("QuickModeMagnifier", checkBoxMagnifier.Checked ? 1 : 0);
            pnt.SetValue("QuickModeCustomPointer", checkBoxCustomPointer.Checked ? 1 : 0);
            pnt.SetValue("QuickModeZoomPointer", checkBoxZoomPointer.Checked ? 0 : 1);

            pnt.Close();
            cht.Close();
            sw.Close();
        }

        private void LoadRegistry() {
            // Reads the settings back into the controls. A missing key or value throws, through a
            // null subkey or the int cast of a null value, and the catch then applies defaults;
            // values read before the failure stay applied. Either way, the startup box is then
            // synchronized with whether the Run entry exists.
            try {
                RegistryKey CUKey = Registry.CurrentUser;
                RegistryKey CURenmeroTech = CUKey.OpenSubKey("Software", false);
                RegistryKey CUPointer = CURenmeroTech.OpenSubKey("RenmeroTechnology");
                RegistryKey CUSubPointer = CUPointer.OpenSubKey("Pointer");
                // Any ChangeMode this triggers returns early, since pointerView is still null in
                // the constructor.
                comboBoxMenu.SelectedIndex = (int) CUSubPointer.GetValue("Mode");
                trackBarCircleSize.Value = (int) CUSubPointer.GetValue("CircleSize");
                trackBarCircleThickness.Value = (int) CUSubPointer.GetValue("CircleThickness");
                trackBarCircleOpacity.Value = (int) CUSubPointer.GetValue("CircleOpacity");
                trackBarSpotlightSize.Value = (int) CUSubPointer.GetValue("SpotlightSize");
                trackBarSpotlightOpacity.Value = (int) CUSubPointer.GetValue("SpotlightOpacity");
                checkBoxSmooth.Checked = (int) CUSubPointer.GetValue("SpotlightSmooth") != 0;
                trackBarMagnifierSize.Value = (int) CUSubPointer.GetValue("MagnifierSize");
                trackBarMagnifierMagnification.Value = (int) CUSubPointer.GetValue("MagnifierMagnification");
                // Stay-on is stored as 1 or 0, and only exactly 1 counts as checked.
                checkBoxMagnifierStayOn.Checked = (int) CUSubPointer.GetValue("MagnifierStayOn") == 1;
                trackBarCustomSize.Value = (int) CUSubPointer.GetValue("CustomSize");
                trackBarCustomOpacity.Value = (int) CUSubPointer.GetValue("CustomOpacity"); // #2384 opacity
                trackBarZoomScope.Value = (int) CUSubPointer.GetValue("PenWidth");
                PenColor = Color.FromArgb((int) CUSubPointer.GetValue("PenColor"));
                zoomValue = (int) CUSubPointer.GetValue("ZoomScope");
                openFileDialog.FileName = (string) CUSubPointer.GetValue("CustomFile");
                int r = (int) CUSubPointer.GetValue("ColorR");
                int g = (int) CUSubPointer.GetValue("ColorG");
                int b = (int) CUSubPointer.GetValue("ColorB");
                // Alpha is forced to 255, because only RGB were saved.
                btnCircleColor.BackColor = Color.FromArgb(255, r, g, b);
                checkBoxAlwaysStart.Checked = (int) CUSubPointer.GetValue("StartFromTheCenter") != 0;
                comboBoxLanguage.SelectedIndex = (int) CUSubPointer.GetValue("Language");
                // Runs after the language index is restored, so the mode list and labels are
                // rebuilt in that language.
                this.SetText();
                checkBoxSpotlight.Checked = (int) CUSubPointer.GetValue("QuickModeSpotlight") == 1;
                checkBoxMagnifier.Checked = (int) CUSubPointer.GetValue("QuickModeMagnifier") == 1;
                checkBoxCustomPointer.Checked = (int) CUSubPointer.GetValue("QuickModeCustomPointer") == 1;
                // Inverted to match SetRegistry's encoding: a stored 0 means checked.
                checkBoxZoomPointer.Checked = (int) CUSubPointer.GetValue("QuickModeZoomPointer") != 1;
                CUSubPointer.Close();
                CUPointer.Close();
                CURenmeroTech.Close();
            }
            /* Registry doesn't exist case */
            catch {
                // First run or unreadable settings: circle mode, language from the system region,
                // a blue circle, three quick modes plus zoom, zoom level 3 with a red pen, and a
                // Run entry so the program starts at logon.
                comboBoxMenu.SelectedIndex = 0;
                comboBoxLanguage.SelectedIndex = getLanguageIndex();
                this.SetText();
                openFileDialog.FileName = "";
                btnCircleColor.BackColor = Color.FromArgb(255, 0, 0, 255); // ARGB
                // set up quick mode setting
                quickMode[MODE_CUSTOMPOINTER] = quickMode[MODE_MAGNIFIER] = quickMode[MODE_SPOTLIGHT] = true;
                checkBoxSpotlight.Checked = true;
                checkBoxMagnifier.Checked = true;
                checkBoxCustomPointer.Checked = true;
                checkBoxZoomPointer.Checked = true;
                //Zoom Setting value
                zoomValue = 3;
                PenColor = Color.Red;
                // StartUp 
                checkBoxStartUp.Checked = true;
                RegistryKey rkApp =
                    Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
                string pathApp = Application.ExecutablePath;
                // Registers the executable path under the current user's Run key.
                rkApp.SetValue("Pointer", pathApp);
            }

            // Whichever path ran above, the startup box reflects whether the Run entry really
            // exists.
            RegistryKey rkAppOpen =
                Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", false);
            if (rkAppOpen.GetValue("Pointer") == null) {
                checkBoxStartUp.Checked = false;
            }
            else {
                checkBoxStartUp.Checked = true;
            }

            rkAppOpen.Close();
        }

        private void Form1_Load(object sender, EventArgs e) {
            // Ends ReadProcess's wait, then highlights the zoom button for zoomValue; a value
            // outside 1..4 highlights none.
            Read_flag = true;
            switch (zoomValue) {
                case 1:
                    buttonZoomx1.BackColor = SystemColors.ActiveCaption;
                    break;
                case 2:
                    buttonZoomx2.BackColor = SystemColors.ActiveCaption;
                    break;
                case 3:
                    buttonZoomx3.BackColor = SystemColors.ActiveCaption;
                    break;
                case 4:
                    buttonZoomx4.BackColor = SystemColors.ActiveCaption;
                    break;
            }
        }

        private void Form1_Resize(object sender, EventArgs e) {
            // Minimising moves the app to the tray icon, which shows the connection state;
            // restoring brings back the taskbar button and lays out the plug-in prompt again when
            // no device is present.
            if (FormWindowState.Minimized == this.WindowState) {
                this.ShowInTaskbar = false;
                notifyIcon.Visible = true;
                if (IsDeviceConnected) notifyIcon.Icon = Properties.Resources.enable;
                else notifyIcon.Icon = Properties.Resources.disable;
            }
            else if (FormWindowState.Normal == this.WindowState) {
                if (!IsDeviceConnected) ShowUSBConnectImage();
                this.ShowInTaskbar = true;
                notifyIcon.Visible = false;
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
            // A user close only minimises to the tray; the Exit menu item leaves through
            // Application.Exit.
            if (e.CloseReason == CloseReason.UserClosing) {
                e.Cancel = true;
                WindowState = FormWindowState.Minimized;
            }
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e) {
            // Turning TopMost on and off brings the restored window to the front without leaving
            // it always on top.
            WindowState = FormWindowState.Normal;
            TopMost = true;
            TopMost = false;
            Show();
        }


        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            // Restores the swapped buttons first, then disposes the tray icon so it does not stay
            // after exit.
            if (needToMouseSwapBack) {
                needToMouseSwapBack = false;
                SwapMouseButton(true);
            }

            notifyIcon.Dispose();
            Application.Exit();
        }

        private void restoreToolStripMenuItem_Click(object sender, EventArgs e) {
            WindowState = FormWindowState.Normal;
            Show();
        }

        /// <summary>
        /// Managed layout of the Win32 RAWINPUTDEVICELIST entry; field order and types must match
        /// for PtrToStructure.
        /// </summary>
        private struct Rawinputdevicelist {
            public IntPtr hDevice;

            public uint dwType;
        }

        /// <summary>
        /// Called twice: first with a null buffer to get the count, then to fill a buffer of that
        /// size.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern uint GetRawInputDeviceList(IntPtr pRawInputDeviceList, ref uint uiNumDevices,
            uint cbSize);

        /// <summary>
        /// Also called twice, first for the needed byte size and then to copy the name.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern uint GetRawInputDeviceInfo(IntPtr hDevice, uint uiCommand, IntPtr pData,
            ref uint pcbSize);

        /// <summary>
        /// Counts raw input devices whose name carries the vendor token and returns whether any
        /// exist. Each name loses its first four characters, its second '#' field is taken and
        /// split on '&amp;', e.g. a field like VID_xxxx&amp;PID_yyyy&amp;MI_00 gives three parts
        /// with the vendor first.
        /// </summary>
        private bool FindXPointer() {
            uint uiDeviceCount = 0, cbSize = 0;
            int xpCount = 0;
            cbSize = (uint) Marshal.SizeOf(typeof(Rawinputdevicelist));
            GetRawInputDeviceList(IntPtr.Zero, ref uiDeviceCount, cbSize);
            IntPtr pRawInputDeviceList = Marshal.AllocHGlobal((int) (cbSize * uiDeviceCount));
            GetRawInputDeviceList(pRawInputDeviceList, ref uiDeviceCount, cbSize);
            for (int i = 0; i < uiDeviceCount; ++i) {
                // Entries are cbSize bytes apart from the start of the list buffer.
                int offset = pRawInputDeviceList.ToInt32() + (int) cbSize * i;
                Rawinputdevicelist rid = (Rawinputdevicelist) Marshal.PtrToStructure(new IntPtr(offset),
                    typeof(Rawinputdevicelist));
                uint dwSize = 0;
                GetRawInputDeviceInfo(rid.hDevice, RIDI_DEVICENAME, IntPtr.Zero, ref dwSize);
                IntPtr pData = Marshal.AllocHGlobal((int) dwSize);
                GetRawInputDeviceInfo(rid.hDevice, RIDI_DEVICENAME, pData, ref dwSize);
                String[] name = Marshal.PtrToStringAnsi(pData).Substring(4).Split('#');
                name = name[1].Split('&');
                // Names whose field splits into fewer than three '&' parts are skipped.
                if (name.Length > 2) {
                    String vid = name[0];
                    String pid = name[1];
                    if (vid == "VID_0EBC") {
                        xpCount++;
                    }
                }

                // The per-device name buffer is freed inside the loop; the list buffer is freed
                // after it.
                Marshal.FreeHGlobal(pData);
            }

            Marshal.FreeHGlobal(pRawInputDeviceList);
            if (xpCount == 0) {
                return false;
            }

            return true;
        }

        private void comboBoxMenu_SelectedIndexChanged(object sender, EventArgs e) {
            ChangeMode(comboBoxMenu.SelectedIndex);
        }

        private bool getCursorOnOption() {
            // Returns the cursor flag for the current mode; zoom mode and unknown values fall
            // through to true.
            switch (pointerView.getPointerMode()) {
                case MODE_CIRCLE:
                    return cursorOnCircle;
                case MODE_MAGNIFIER:
                    return cursorOnMagnifier;
                case MODE_SPOTLIGHT:
                    return cursorOnSpotlight;
                case MODE_CUSTOMPOINTER:
                    return cursorOnCustom;
            }

            return true;
        }

        private void ChangeMode(int n) {
            // Applies mode n everywhere: it shows the mode's panel, hides the old pointer, redraws
            // the preview, pushes the slider values into pointerView, sets zoomPointer's flags and
            // finally tells pointerView the new mode. The four pointer modes set zoomout and clear
            // zoomKey and zoomMode, which sends keys to the non-zoom branch of DetectPressButton;
            // MODE_ZOOMPOINTER sets zoomKey so that key 8 toggles the zoom window. Nothing happens
            // before a device connects.
            if (pointerView == null) return;
            SelectPanel(n);
            pictureBoxCustom.Hide();
            pointerView.HidePointer();
            switch (n) {
                case MODE_CIRCLE:
                    zoomPointer.zoomKey = false;
                    zoomPointer.zoomMode = false;
                    zoomPointer.zoomout = true;
                    CircleSampleView();
                    pointerView.setCircle(
                        trackBarCircleSize.Value,
                        trackBarCircleThickness.Value,
                        trackBarCircleOpacity.Value,
                        btnCircleColor.BackColor,
                        pictureSample.Width, pictureSample.Height);
                    zoomCloser.Hide();
                    break;
                case MODE_SPOTLIGHT:
                    zoomPointer.zoomKey = false;
                    zoomPointer.zoomMode = false;
                    zoomPointer.zoomout = true;
                    SpotlightSampleView(trackBarSpotlightSize.Value, trackBarSpotlightOpacity.Value);
                    pointerView.setSpotlight(
                        trackBarSpotlightSize.Value, trackBarSpotlightOpacity.Value,
                        600.0);
                    zoomCloser.Hide();
                    break;
                case MODE_MAGNIFIER:
                    zoomPointer.zoomKey = false;
                    zoomPointer.zoomMode = false;
                    zoomPointer.zoomout = true;
                    MagnifierSampleView();
                    // The magnification slider holds hundredths, so 150 becomes 1.5.
                    pointerView.setMagnifierProperty(
                        trackBarMagnifierSize.Value,
                        trackBarMagnifierMagnification.Value / 100f);
                    zoomCloser.Hide();
                    break;
                case MODE_CUSTOMPOINTER:
                    zoomPointer.zoomKey = false;
                    zoomPointer.zoomMode = false;
                    zoomPointer.zoomout = true;
                    // Opacity is passed as a fraction, e.g. slider 75 gives 0.75; false is the
                    // fourth argument here, as in the slider handlers.
                    pointerView.setCustomPointer(
                        trackBarCustomSize.Value,
                        trackBarCustomOpacity.Value / 100.0f,
                        openFileDialog.FileName, false, 490.0);
                    CustomSampleView();
                    zoomCloser.Hide();
                    break;
                case MODE_ZOOMPOINTER:
                    zoomPointer.zoomKey = true;
                    zoomPointer.zoomout = false;
                    ZoomPointerSampleView();
                    zoomCloser.Show();
                    DecidezoomCloserLoc();
                    zoomPointer.resizeZoomValue(zoomValue);
                    // The pen width sent to zoomPointer is five times the slider value, the same
                    // scale the preview uses.
                    zoomPointer.UpdatePenWidth(trackBarZoomScope.Value * 5);
                    break;
            }

            pointerView.changeMode(n);
        }

        public void SystemEvents_DisplaySettingsChanged(Object sender, EventArgs e) {
            // Refits the zoom window for the current level after a display change; the closer
            // moves only while zoom mode is armed and the zoom window is closed, which is when it
            // is shown.
            if (zoomPointer == null) return;
            zoomPointer.resizeZoomValue(zoomValue);
            if (zoomPointer.zoomKey == true && zoomPointer.zoomMode == false) {
                DecidezoomCloserLoc();
            }
        }

        public void DecideZoomExitLoc() {
            // Places the exit button, a square a quarter of the closer's width, at the top-right
            // corner of the screen holding the mouse, e.g. a 280-wide closer gives 70x70 at (1850,
            // 0) on a single 1920-wide screen. With several screens only the first two are tested,
            // and if the mouse is on neither, the location is left as it was.
            Screen[] screen = Screen.AllScreens;
            Console.WriteLine("mouseposition X ==> " + MousePosition.X + " mouse position Y ==> " + MousePosition.Y);
            zoomexit.Size = new Size(zoomCloser.Size.Width / 4, zoomCloser.Size.Width / 4);
            zoomexit.buttonZoomExit.Size = zoomexit.Size;
            if (screen.Length == 1) {
                zoomexit.Location = new Point(Screen.PrimaryScreen.Bounds.Width - zoomexit.Size.Width, 0);
            }
            else {
                if (screen[0].Bounds.Contains(MousePosition) == true) {
                    zoomexit.Location = new Point(screen[0].Bounds.Location.X - zoomexit.Width + screen[0].Bounds.Width,
                        screen[0].Bounds.Location.Y);
                    Console.WriteLine("exit sc0에 포함된 위치 ===>" + screen[0].Bounds.Location + "Y ==> " +
                                      screen[0].Bounds.Location.Y);
                }
                else if (screen[1].Bounds.Contains(MousePosition) == true) {
                    zoomexit.Location = new Point(screen[1].Bounds.Location.X - zoomexit.Width + screen[1].Bounds.Width,
                        screen[1].Bounds.Location.Y);
                    Console.WriteLine("exit sc1에 포함된 위치 ===>" + screen[1].Bounds.Location + "Y ==> " +
                                      screen[1].Bounds.Location.Y);
                }
            }

            zoomexit.TopMost = true;
        }


        public void DecidezoomCloserLoc() {
            // Puts the closer 280 px left of the right edge and 17 px down on the screen holding
            // the mouse, e.g. (1640, 17) on a single 1920-wide screen. Like DecideZoomExitLoc,
            // only the first two screens are tested.
            Screen[] screen = Screen.AllScreens;
            Console.WriteLine("mouseposition X ==> " + MousePosition.X + " mouse position Y ==> " + MousePosition.Y);
            if (screen.Length == 1) {
                zoomCloser.Location = new Point(Screen.PrimaryScreen.Bounds.Width - 280, 0 + 17);
            }
            else {
                if (screen[0].Bounds.Contains(MousePosition) == true) {
                    zoomCloser.Location = new Point(screen[0].Bounds.Location.X - 280 + screen[0].Bounds.Width,
                        screen[0].Bounds.Location.Y + 17);
                    Console.WriteLine("sc0에 포함된 위치 ===>" + screen[0].Bounds.Location + "Y ==> " +
                                      screen[0].Bounds.Location.Y);
                }
                else if (screen[1].Bounds.Contains(MousePosition) == true) {
                    zoomCloser.Location = new Point(screen[1].Bounds.Location.X - 280 + screen[1].Bounds.Width,
                        screen[1].Bounds.Location.Y + 17);
                    Console.WriteLine("sc1에 포함된 위치 ===>" + screen[1].Bounds.Location + "Y ==> " +
                                      screen[1].Bounds.Location.Y);
                }
            }
        }

        private void SelectPanel(int n) {
            // Shows exactly the panel for mode n; any other value, such as MODE_ALL_OFF, hides all
            // five.
            bool circleOn = false;
            bool spotlightOn = false;
            bool magnifierOn = false;
            bool customOn = false;
            bool zommInOn = false;
            switch (n) {
                case MODE_CIRCLE:
                    circleOn = true;
                    break;
                case MODE_SPOTLIGHT:
                    spotlightOn = true;
                    break;
                case MODE_MAGNIFIER:
                    magnifierOn = true;
                    break;
                case MODE_CUSTOMPOINTER:
                    customOn = true;
                    break;
                case MODE_ZOOMPOINTER:
                    zommInOn = true;
                    break;
            }

            panelCircle.Visible = circleOn;
            panelSpotlight.Visible = spotlightOn;
            panelMagnifier.Visible = magnifierOn;
            panelCustom.Visible = customOn;
            panelZommin.Visible = zommInOn;
        }

        private void CircleSampleView() {
            // Draws the circle preview onto the background resource. With a 200 px wide image,
            // size 50 gives diaX = 50 and thickness 30 gives a 10 px line (0.3 * 2/3 * 50). The
            // rectangle is inset by half the line width, so the stroke's outer edge lands on the
            // 50 px radius. The opacity slider becomes the pen's alpha.
            Bitmap tmpImg = Properties.Resources.XPointerBG;
            Point imgCenter = new Point(tmpImg.Width / 2, tmpImg.Height / 2);
            int diaX = (int) ((float) (trackBarCircleSize.Value / 200.0) * tmpImg.Width);
            int diaY = (int) ((float) (trackBarCircleSize.Value / 200.0) * tmpImg.Height);
            int dia = (int) ((float) (trackBarCircleThickness.Value / 100.0) * (2.0 / 3.0) * diaX);
            var widthOfLine = (int) ((float) (trackBarCircleThickness.Value / 100.0) * (2.0 / 3.0) * diaX);
            using (Graphics g = Graphics.FromImage(tmpImg))
            using (Pen pen = new Pen(
                    Color.FromArgb(trackBarCircleOpacity.Value, btnCircleColor.BackColor.R,
                        btnCircleColor.BackColor.G, btnCircleColor.BackColor.B),
                    Math.Min(widthOfLine, dia))) {
                g.DrawEllipse(pen, new Rectangle(
                    imgCenter.X - diaX + widthOfLine / 2, imgCenter.Y - diaY + widthOfLine / 2, 2 * diaX - widthOfLine,
                    2 * diaY - widthOfLine));
            }

            pictureSample.Image = tmpImg;
        }

        private void trackBarCircleSize_Scroll(object sender, EventArgs e) {
            // Each circle control redraws the preview and sends all four circle settings to
            // pointerView, so the pointer matches the preview.
            CircleSampleView();
            pointerView.setCircle(
                trackBarCircleSize.Value,
                trackBarCircleThickness.Value,
                trackBarCircleOpacity.Value,
                btnCircleColor.BackColor,
                pictureSample.Width, pictureSample.Height);
            Console.WriteLine(" #1193 ==> " + trackBarCircleSize);
        }

        private void trackBarCircleThickness_Scroll(object sender, EventArgs e) {
            CircleSampleView();
            pointerView.setCircle(
                trackBarCircleSize.Value,
                trackBarCircleThickness.Value,
                trackBarCircleOpacity.Value,
                btnCircleColor.BackColor,
                pictureSample.Width, pictureSample.Height);
        }

        private void trackBarCircleOpacity_Scroll(object sender, EventArgs e) {
            CircleSampleView();
            pointerView.setCircle(
                trackBarCircleSize.Value,
                trackBarCircleThickness.Value,
                trackBarCircleOpacity.Value,
                btnCircleColor.BackColor,
                pictureSample.Width, pictureSample.Height);
        }

        private void btnCircleColor_Click(object sender, EventArgs e) {
            // Only OK in the colour dialog changes the colour, which then feeds both the preview
            // and the pointer.
            if (colorCircleDialog.ShowDialog() == DialogResult.OK) {
                btnCircleColor.BackColor = colorCircleDialog.Color;
                CircleSampleView();
                pointerView.setCircle(
                    trackBarCircleSize.Value,
                    trackBarCircleThickness.Value,
                    trackBarCircleOpacity.Value,
                    btnCircleColor.BackColor,
                    pictureSample.Width, pictureSample.Height);
            }
        }

        private void SpotlightSampleView(int size, int opacity) {
            // Spotlight preview: the whole sample is darkened with black at the slider's alpha,
            // then a white ellipse is drawn, scaled so that the slider maximum fills the box. E.g.
            // a 300x200 sample with size 100 of a 200 maximum gives a 150x100 ellipse centred at
            // (150, 100).
            Bitmap myBitmap = new Bitmap(pictureSample.Width, pictureSample.Height);

            Point imgCenter = new Point(pictureSample.Width / 2, pictureSample.Height / 2);

            using (Graphics g = Graphics.FromImage(myBitmap))
            using (SolidBrush greyBrush = new SolidBrush(Color.FromArgb(opacity, 0, 0, 0))) {
                g.FillRectangle(greyBrush, new Rectangle(Point.Empty, myBitmap.Size));
                int w = (int) ((float) size * pictureSample.Width / trackBarSpotlightSize.Maximum);
                int h = (int) ((float) size * pictureSample.Height / trackBarSpotlightSize.Maximum);
                g.FillEllipse(Brushes.White, new Rectangle(imgCenter.X - w / 2, imgCenter.Y - h / 2, w, h));
            }

            pictureSample.Image = myBitmap;
        }

        private void trackBarSize_Scroll(object sender, EventArgs e) {
            // Both spotlight sliders redraw the preview and pass the same fixed third argument as
            // ChangeMode.
            SpotlightSampleView(trackBarSpotlightSize.Value, trackBarSpotlightOpacity.Value);
            pointerView.setSpotlight(trackBarSpotlightSize.Value, trackBarSpotlightOpacity.Value,
                600.0);
            Console.WriteLine(" #1247 ==> " + trackBarSpotlightSize);
        }

        private void trackBarOpacity_Scroll(object sender, EventArgs e) {
            SpotlightSampleView(trackBarSpotlightSize.Value, trackBarSpotlightOpacity.Value);
            pointerView.setSpotlight(trackBarSpotlightSize.Value, trackBarSpotlightOpacity.Value,
                600.0);
        }

        private void MagnifierSampleView() {
            // Magnifier preview: a circle whose diameter is slider/max of 98% of the image width
            // is clipped, and a square of side size/magnification around the centre is stretched
            // into it. E.g. width 200 at full size gives 196; at 2x the source square is 98 px,
            // starting 49 px left of and above centre, and is drawn at 196 px, so it is doubled.
            // The image is drawn onto itself, so the border drawn first is magnified too.
            Bitmap tmpImg = Properties.Resources.XPointerBG;
            Point imgCenter = new Point(tmpImg.Width / 2, tmpImg.Height / 2);
            int size = (int) ((float) trackBarMagnifierSize.Value / trackBarMagnifierSize.Maximum
                              * tmpImg.Width * 0.98);
            int r = size / 2;
            double magnification = trackBarMagnifierMagnification.Value / 100.0;
            int width = (int) (size / magnification);
            int height = (int) (size / magnification / 2);
            using (Graphics g = Graphics.FromImage(tmpImg))
            using (Pen pen = new Pen(Color.Black, 2))
            using (GraphicsPath p = new GraphicsPath()) {
                g.DrawEllipse(pen, imgCenter.X - r - 1, imgCenter.Y - r - 1, size, size);
                p.AddEllipse(imgCenter.X - r - 1, imgCenter.Y - r - 1, size, size);
                g.SetClip(p);
                Rectangle srcRect = new Rectangle(imgCenter.X - height, imgCenter.Y - height, width, width);
                Rectangle destRect = new Rectangle(imgCenter.X - r, imgCenter.Y - r, size, size);
                g.DrawImage(tmpImg, destRect, srcRect, GraphicsUnit.Pixel);
            }

            pictureSample.Image = tmpImg;
        }

        private void trackBarMagnifierSize_Scroll(object sender, EventArgs e) {
            MagnifierSampleView();
            pointerView.setMagnifierProperty(
                trackBarMagnifierSize.Value,
                trackBarMagnifierMagnification.Value / 100.0f);
            Console.WriteLine("  #1291  ===> " + trackBarMagnifierSize.Value);
        }

        private void trackBarMagnifierMagnification_Scroll(object sender, EventArgs e) {
            MagnifierSampleView();
            pointerView.setMagnifierProperty(
                trackBarMagnifierSize.Value,
                trackBarMagnifierMagnification.Value / 100.0f);
            // The label shows the factor, e.g. 250 gives 2.5, formatted with the current culture.
            float _value = (trackBarMagnifierMagnification.Value / 100.0f);
            labelMagnification.Text = _value + " x";
        }

        private void btnMagnifier1x_Click(object sender, EventArgs e) {
            // The preset buttons set the slider to 100..300 and repeat the slider's update path,
            // since setting Value in code does not raise Scroll.
            trackBarMagnifierMagnification.Value = 100;
            MagnifierSampleView();
            pointerView.setMagnifierProperty(
                trackBarMagnifierSize.Value,
                trackBarMagnifierMagnification.Value / 100.0f);
            float _value = (trackBarMagnifierMagnification.Value / 100.0f);
            labelMagnification.Text = _value + " x";
        }

        private void btnMagnifier15x_Click(object sender, EventArgs e) {
            trackBarMagnifierMagnification.Value = 150;
            MagnifierSampleView();
            pointerView.setMagnifierProperty(
                trackBarMagnifierSize.Value,
                trackBarMagnifierMagnification.Value / 100.0f);
            float _value = (trackBarMagnifierMagnification.Value / 100.0f);
            labelMagnification.Text = _value + " x";
        }

        private void btnMagnifier2x_Click(object sender, EventArgs e) {
            trackBarMagnifierMagnification.Value = 200;
            MagnifierSampleView();
            pointerView.setMagnifierProperty(
                trackBarMagnifierSize.Value,
                trackBarMagnifierMagnification.Value / 100.0f);
            float _value = (trackBarMagnifierMagnification.Value / 100.0f);
            labelMagnification.Text = _value + " x";
        }

        private void btnMagnifier25x_Click(object sender, EventArgs e) {
            trackBarMagnifierMagnification.Value = 250;
            MagnifierSampleView();
            pointerView.setMagnifierProperty(
                trackBarMagnifierSize.Value,
                trackBarMagnifierMagnification.Value / 100.0f);
            float _value = (trackBarMagnifierMagnification.Value / 100.0f);
            labelMagnification.Text = _value + " x";
        }

        private void btnMagnifier3x_Click(object sender, EventArgs e) {
            trackBarMagnifierMagnification.Value = 300;
            MagnifierSampleView();
            pointerView.setMagnifierProperty(
                trackBarMagnifierSize.Value,
                trackBarMagnifierMagnification.Value / 100.0f);
            float _value = (trackBarMagnifierMagnification.Value / 100.0f);
            labelMagnification.Text = _value + " x";
        }

        private void btnOpenCustomFile_Click(object sender, EventArgs e) {
            // Opens in the custom image folder; after OK the pointer gets the new file with true
            // as the fourth argument, unlike the slider handlers, and the preview reloads it.
            openFileDialog.InitialDirectory = Path.GetFullPath(destPath);
            if (openFileDialog.ShowDialog() == DialogResult.OK) {
                pointerView.setCustomPointer(
                    trackBarCustomSize.Value,
                    trackBarCustomOpacity.Value / 100.0f,
                    openFileDialog.FileName, true, 490.0);

                CustomSampleView();
            }
        }

        private void CustomSampleView() {
            // The custom preview is pictureBoxCustom placed over the sample. It loads the chosen
            // file, falls back to the built-in target image on any failure such as an empty path,
            // applies the opacity, and disposes both the loaded image and the one shown before. It
            // is sized by the slider ratio of the sample minus 10 px and centred: a 310x310 sample
            // at half size gives 150x150 at the sample's origin plus (80, 80). A location outside
            // the sample shows an error box instead of moving the box.
            Point imgCenter = new Point(pictureSample.Width / 2, pictureSample.Height / 2);
            pictureSample.Image = null;
            Image previous = pictureBoxCustom.Image;
            try {
                pictureBoxCustom.Image = Image.FromFile(openFileDialog.FileName);
            }
            catch {
                pictureBoxCustom.Image = Properties.Resources.target;
            }

            Image loaded = pictureBoxCustom.Image;
            pictureBoxCustom.Image =
                ImageTransparency.ChangeOpacity(loaded, trackBarCustomOpacity.Value / 100.0f);
            loaded.Dispose();
            if (previous != null) previous.Dispose();
            pictureSample.SendToBack();
            int size = trackBarCustomSize.Value;
            pictureBoxCustom.BackColor = Color.White;
            float ratio = (float) trackBarCustomSize.Value / trackBarCustomSize.Maximum;
            int width = (int) ((pictureSample.Width - 10) * ratio);
            int height = (int) ((pictureSample.Height - 10) * ratio);
            pictureBoxCustom.Size = new Size(width, height);
            Point location = new Point(pictureSample.Location.X + (imgCenter.X - pictureBoxCustom.Size.Width / 2),
                pictureSample.Location.Y + (imgCenter.Y - pictureBoxCustom.Size.Height / 2));
            if (location.X >= pictureSample.Location.X && location.X >= 0 &&
                location.Y >= pictureSample.Location.Y && location.Y >= 0) {
                pictureBoxCustom.Location = location;
            }
            else {
                MessageBox.Show("Wrong location: " + location.X + ", " + location.Y + ": " + pictureSample.Location.X +
                                ", " + pictureSample.Location.Y + ": " + size + ": " + pictureSample.Width + ", " +
                                pictureSample.Height, "ERROR 0630");
            }

            pictureBoxCustom.Show();
        }

        private void trackBarCustomSize_Scroll(object sender, EventArgs e) {
            // Custom sliders redraw the preview first, then update the pointer with false as the
            // fourth argument.
            CustomSampleView();
            pointerView.setCustomPointer(
                trackBarCustomSize.Value,
                trackBarCustomOpacity.Value / 100.0f,
                openFileDialog.FileName, false, 490.0);
        }

        private void trackBarCustomOpacity_Scroll(object sender, EventArgs e) {
            CustomSampleView();
            pointerView.setCustomPointer(
                trackBarCustomSize.Value,
                trackBarCustomOpacity.Value / 100.0f,
                openFileDialog.FileName, false, 490.0);
        }

        private void ZoomPointerSampleView() {
            // Zoom pen preview: a round-capped line across the middle three quarters of the
            // background at two thirds of its height, five pixels wide per slider step, e.g. step
            // 3 draws 15 px.
            Bitmap tmpImg = Properties.Resources.XPointerBG;
            Point pt1 = new Point(7 * tmpImg.Width / 8, 2 * tmpImg.Height / 3);
            Point pt2 = new Point(1 * tmpImg.Width / 8, 2 * tmpImg.Height / 3);
            var widthOfLine = trackBarZoomScope.Value * 5;
            using (Graphics g = Graphics.FromImage(tmpImg))
            using (Pen pen = new Pen(PenColor, widthOfLine)) {
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                g.DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
            }

            pictureSample.Image = tmpImg;
        }

        private void checkBoxStartUp_CheckedChanged(object sender, EventArgs e) {
            // Adds or removes the current user's Run entry to match the box; removing a missing
            // value throws, and that is ignored.
            RegistryKey rkApp =
                Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            if (checkBoxStartUp.Checked) {
                string pathApp = Application.ExecutablePath;
                rkApp.SetValue("Pointer", pathApp);
            }
            else {
                try {
                    rkApp.DeleteValue("Pointer");
                }
                catch {
                }
            }

            rkApp.Close();
        }

        private void checkBoxAlwaysStart_CheckedChanged(object sender, EventArgs e) {
            // pointerView is null until a device connects, including while LoadRegistry sets this
            // box in the constructor; the catch swallows that case.
            try {
                pointerView.StartFromtheCenter = checkBoxAlwaysStart.Checked;
            }
            catch {
            }
        }

        private void checkBoxSmooth_CheckedChanged(object sender, EventArgs e) {
            try {
                pointerView.ChangeSmoothly = checkBoxSmooth.Checked;
            }
            catch {
            }
        }

        private void checkBoxMagnifierStayOn_CheckedChanged(object sender, EventArgs e) {
            try {
                pointerView.setMagnifierStayOnEnabled(checkBoxMagnifierStayOn.Checked);
            }
            catch {
            }
        }

        private void FormMain_Deactivate(object sender, EventArgs e) {
            // Saves all settings each time the window loses activation.
            SetRegistry();
        }

        /// <summary>
        /// Maps the system region's two-letter code to a language index: KR to 1, JP to 2, CN to 3,
        /// anything else to 0. The region decides, not the UI language.
        /// </summary>
        private int getLanguageIndex()
        {
            const string ENGLISH = "EN";
            const string KOREAN = "KR";
            const string JAPANESE = "JP";
            const string CHINESE = "CN";
            int result = 0;
            const int ENGLISH_INDEX = 0;
            const int KOREAN_INDEX = 1;
            const int JAPANESE_INDEX = 2;
            const int CHINESE_INDEX = 3;

            string systemLanguage = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            switch (systemLanguage)
            {
                case KOREAN:
                    result = KOREAN_INDEX;
                    break;
                case JAPANESE:
                    result = JAPANESE_INDEX;
                    break;
                case CHINESE:
                    result = CHINESE_INDEX;
                    break;
                default:
                    result = ENGLISH_INDEX;
                    break;
            }
            return result;
        }

        /* Combo box to string */
        private void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The indices must match the combo's language order; index 0 uses the invariant
            // culture for the default strings. Only the settings panel text changes here, and the
            // rest waits for SetText when OK is pressed.
            int selected_index = comboBoxLanguage.SelectedIndex;
            switch(selected_index)
            {
                case 0:
                    StringLib.Culture = new System.Globalization.CultureInfo("");
                    break;
                case 1:
                    StringLib.Culture = new System.Globalization.CultureInfo("ko-KR");
                    break;
                case 2:
                    StringLib.Culture = new System.Globalization.CultureInfo("ja-JP");
                    break;
                case 3:
                    StringLib.Culture = new System.Globalization.CultureInfo("zh-CN");
                    break;
            }
            changeTextLanguageOfSettingsPanel();
        }

        private void Settings_Click(object sender, EventArgs e) {
            // Hides every mode panel and shows the settings panel in their place.
            SelectPanel(MODE_ALL_OFF);
            panelSettings.Show();
        }

        private void buttonOK_Click(object sender, EventArgs e) {
            // Applies the language to all texts and returns to the current mode's panel; without a
            // device, no mode panel is shown.
            this.SetText();
            if (IsDeviceConnected) SelectPanel(comboBoxMenu.SelectedIndex);
            panelSettings.Hide();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            System.Diagnostics.Process.Start("http://" + linkLabel1.Text);
        }
        /// <summary>
        /// Refreshes only the settings panel texts and the plug-in prompt labels from StringLib's
        /// current culture.
        /// </summary>
        private void changeTextLanguageOfSettingsPanel()
        {
            checkBoxStartUp.Text = StringLib.labelStartUp;
            checkBoxAlwaysStart.Text = StringLib.labelAlwaysStart;
            labelLanguage.Text = StringLib.labelLanguage;
            buttonOK.Text = StringLib.OK;
            linkLabel1.Text = StringLib.RenmeroLink;
            groupBoxQuickMode.Text = StringLib.QuickMode;
            checkBoxSpotlight.Text = StringLib.Spotlight;
            checkBoxMagnifier.Text = StringLib.Magnifier;
            checkBoxCustomPointer.Text = StringLib.Custom;
            checkBoxZoomPointer.Text = StringLib.ZoomPointer;
            labelInfo.Text = StringLib.PlugInReceiver;
            labelInfo2.Text = StringLib.PlugInReceiver;
        }

        /* apply */
        public void SetText()
        {
            // Reapplies every localised text. The mode list is cleared and refilled in MODE order,
            // and the saved index is put back so the selected mode survives the language change.
            changeTextLanguageOfSettingsPanel();
            labelInfo.Text = StringLib.PlugInReceiver;
            labelInfo2.Text = StringLib.PlugInReceiver;
            int selectedIndex = comboBoxMenu.SelectedIndex;
            comboBoxMenu.Items.Clear();
            comboBoxMenu.Items.Add(StringLib.Circle);
            comboBoxMenu.Items.Add(StringLib.Custom);
            comboBoxMenu.Items.Add(StringLib.Spotlight);
            comboBoxMenu.Items.Add(StringLib.Magnifier);
            comboBoxMenu.Items.Add(StringLib.ZoomPointer);
            comboBoxMenu.SelectedIndex = selectedIndex;
            exitToolStripMenuItem.Text = StringLib.labelExit;
            restoreToolStripMenuItem.Text = StringLib.labelRestore;
            labelCircleSize.Text = StringLib.Size;
            labelCircleTransparency.Text = StringLib.Transparency;
            labelCircleThickness.Text = StringLib.Thickness;
            labelSpotlightSize.Text = StringLib.Size;
            labelSpotlightTransparency.Text = StringLib.Transparency;
            checkBoxSmooth.Text = StringLib.SpotlightFade;
            labelMagnifierSize.Text = StringLib.Size;
            labelMagnifierMagnification.Text = StringLib.Magnification;
            checkBoxMagnifierStayOn.Text = StringLib.CkBoxStay;
            labelCustomSize.Text = StringLib.Size;
            labelCustomOpacity.Text = StringLib.Transparency;
            btnOpenCustomFile.Text = StringLib.CustomImage;
            labelZoomScope.Text = StringLib.ZoomScope;
            labelZoomColor.Text = StringLib.ZoomColor;
            labelPenWidth.Text = StringLib.PenWidth;
            Updatemessage = StringLib.MessageText;
            ZoomMessage = StringLib.Zoomerror;
        }
        /// <summary>
        /// Moves to the next enabled quick mode after the current one, wrapping through all five:
        /// with mode 3 and quickMode {T,T,F,T,F}, i=1 gives 4 (off) and i=2 gives 0, so circle is
        /// chosen. quickMode[MODE_CIRCLE] starts true and no handler in this form clears it, so a
        /// candidate is always found. The new pointer shows briefly, and ignoreKeyInput blocks keys
        /// until timerHidePointer fires.
        /// </summary>
        private void handleQuickModeButtonClick() {
            if (panelSettings.Visible) panelSettings.Hide();

            int pointerMode = pointerView.getPointerMode();
            int candidate = 0;

            if (pointerView.getPointerMode() == MODE_MAGNIFIER
                && checkBoxMagnifierStayOn.Checked
                && pointerView.getIsMagnifierOn())
                pointerView.setIsMagnifierOn(false);
            pointerView.HidePointer();
            for (int i = 1; i <= 5; i++) {
                if (quickMode[(pointerMode + i) % 5]) {
                    candidate = (pointerMode + i) % 5;
                    break;
                }
            }
            comboBoxMenu.SelectedIndex = candidate;
            ignoreKeyInput = true;
            pointerView.ShowPointer(getCursorOnOption());
            timerHidePointer.Enabled = true;
        }

        private void closeZoom(object sender, MouseEventArgs e)
        {
            // Closer button: disarms zoom mode the same way ChangeMode does for the other modes,
            // then moves to the next quick mode.
            zoomPointer.zoomout = true;
            zoomPointer.zoomKey = false;

            zoomPointer.zoomMode = false;
            handleQuickModeButtonClick();
        }

        private void exitZoom(object sender, MouseEventArgs e)
        {
            // when mouse click the x button
            zoomCloser.Show();
            DecidezoomCloserLoc();
            zoomPointer.zoomMode = false;
            zoomPointer.hideZoomWindow();
        }

        private void timerHidePointer_Tick(object sender, EventArgs e) {
            // One-shot end of a quick-mode switch: hides the preview pointer and accepts keys
            // again.
            timerHidePointer.Enabled = false;
            pointerView.HidePointer();
            ignoreKeyInput = false;
        }

        private int getLongestWidth() {
            // Widest screen width, or 1920 when no screen reports a width.
            int maxWidth = 0;

            foreach (var screen in Screen.AllScreens) {
                if (maxWidth < screen.Bounds.Width) {
                    maxWidth = screen.Bounds.Width;
                }
            }

            // dirty way
            if (maxWidth == 0) maxWidth = 1920;
            return maxWidth;
        }

        private void timerAutoHide_Tick(object sender, EventArgs e) {
            // Auto-hide ends a press: prevKey is set to 15 so the next 14 counts as a new press
            // rather than a repeat, and the pointer is hidden unless a stay-on magnifier is on.
            prevKey = 15;
            timerAutoHide.Enabled = false;
            if (IsDeviceConnected)
                if (pointerView.getPointerMode() == MODE_MAGNIFIER
                    && checkBoxMagnifierStayOn.Checked
                    && pointerView.getIsMagnifierOn()
                ) { } else pointerView.HidePointer();
        }

        private void checkBoxSpotlight_CheckedChanged(object sender, EventArgs e) {
            // The quick-mode boxes write straight into quickMode at their mode's index; the circle
            // entry has no box.
            quickMode[MODE_SPOTLIGHT] = checkBoxSpotlight.Checked;
        }

        private void checkBoxMagnifier_CheckedChanged(object sender, EventArgs e) {
            quickMode[MODE_MAGNIFIER] = checkBoxMagnifier.Checked;
        }

        private void checkBoxCustomPointer_CheckedChanged(object sender, EventArgs e) {
            quickMode[MODE_CUSTOMPOINTER] = checkBoxCustomPointer.Checked;
        }

        private void trackBarZoomScope_Scroll(object sender, EventArgs e) {
            // The pen width goes to the preview and to zoomPointer together, on the same ×5 scale
            // as ChangeMode.
            ZoomPointerSampleView();
            zoomPointer.UpdatePenWidth(trackBarZoomScope.Value * 5);
        }

        private void buttonZoomx1_Click(object sender, EventArgs e) {
            // Only the ×1 button also calls resizeZoomValue; the other levels reach zoomPointer on
            // its next resizeZoomValue call, from ChangeMode, a display change or opening the zoom
            // window.
            ZoomPointerSampleView();
            zoomValue = 1;
            buttonZoomx1.BackColor = SystemColors.ActiveCaption;
            buttonZoomx2.BackColor = SystemColors.ControlLight;
            buttonZoomx3.BackColor = SystemColors.ControlLight;
            buttonZoomx4.BackColor = SystemColors.ControlLight;
            zoomPointer.resizeZoomValue(zoomValue);
        }

        private void buttonZoomx2_Click(object sender, EventArgs e) {
            ZoomPointerSampleView();
            zoomValue = 2;
            buttonZoomx2.BackColor = SystemColors.ActiveCaption;
            buttonZoomx1.BackColor = SystemColors.ControlLight;
            buttonZoomx3.BackColor = SystemColors.ControlLight;
            buttonZoomx4.BackColor = SystemColors.ControlLight;
        }

        private void buttonZoomx3_Click(object sender, EventArgs e) {
            ZoomPointerSampleView();
            zoomValue = 3;
            buttonZoomx3.BackColor = SystemColors.ActiveCaption;
            buttonZoomx2.BackColor = SystemColors.ControlLight;
            buttonZoomx1.BackColor = SystemColors.ControlLight;
            buttonZoomx4.BackColor = SystemColors.ControlLight;
        }

        private void buttonZoomx4_Click(object sender, EventArgs e) {
            ZoomPointerSampleView();
            zoomValue = 4;
            buttonZoomx4.BackColor = SystemColors.ActiveCaption;
            buttonZoomx2.BackColor = SystemColors.ControlLight;
            buttonZoomx3.BackColor = SystemColors.ControlLight;
            buttonZoomx1.BackColor = SystemColors.ControlLight;
        }

        private void buttonRed_Click(object sender, EventArgs e) {
            // Each colour button keeps PenColor for the preview and the registry, and sends an RGB
            // triple to zoomPointer.
            PenColor = Color.Red;
            zoomPointer.pencleColorPick(255, 0, 0);
            ZoomPointerSampleView();
        }

        private void buttonOrange_Click(object sender, EventArgs e) {
            PenColor = Color.Orange;
            zoomPointer.pencleColorPick(255, 165, 0);
            ZoomPointerSampleView();
        }

        private void buttonYellow_Click(object sender, EventArgs e) {
            PenColor = Color.Yellow;
            zoomPointer.pencleColorPick(255, 255, 0);
            ZoomPointerSampleView();
        }

        private void buttonYellowGreen_Click(object sender, EventArgs e) {
            PenColor = Color.YellowGreen;
            zoomPointer.pencleColorPick(154, 205, 50);
            ZoomPointerSampleView();
        }

        private void buttonGreen_Click(object sender, EventArgs e) {
            PenColor = Color.Green;
            zoomPointer.pencleColorPick(0, 255, 0);
            ZoomPointerSampleView();
        }

        private void buttonSkyBlue_Click(object sender, EventArgs e) {
            PenColor = Color.SkyBlue;
            zoomPointer.pencleColorPick(135, 206, 250);
            ZoomPointerSampleView();
        }

        private void buttonRoyalBlue_Click(object sender, EventArgs e) {
            PenColor = Color.RoyalBlue;
            zoomPointer.pencleColorPick(65, 105, 225);
            ZoomPointerSampleView();
        }

        private void buttonBlue_Click(object sender, EventArgs e) {
            PenColor = Color.Blue;
            zoomPointer.pencleColorPick(0, 0, 255);
            ZoomPointerSampleView();
        }

        private void buttonPurple_Click(object sender, EventArgs e) {
            PenColor = Color.Purple;
            zoomPointer.pencleColorPick(160, 32, 240);
            ZoomPointerSampleView();
        }

        private void buttonBlack_Click(object sender, EventArgs e) {
            PenColor = Color.Black;
            zoomPointer.pencleColorPick(0, 0, 0);
            ZoomPointerSampleView();
        }

        private void checkBoxZoomPointer_CheckedChanged(object sender, EventArgs e) {
            quickMode[MODE_ZOOMPOINTER] = checkBoxZoomPointer.Checked;
        }

        private void FormMain_MouseEnter(object sender, EventArgs e) {
            // In magnifier mode, calls FilpLayerdValue(false) while the cursor is over this form,
            // and MouseLeave passes true; TopMost is raised too. The same body repeats in the
            // control MouseMove handlers below.
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                if (!TopMost) TopMost = true;
            }
        }

        private void panelSettings_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                if (!TopMost) TopMost = true;
            }
        }

        private void listBox1_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                if (!TopMost) TopMost = true;
            }
        }

        private void FormMain_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                if (!TopMost) TopMost = true;
            }
        }

        private void pictureSample_MouseMove(object sender, MouseEventArgs e) {
            // This handler and the panel handlers after it set TopMost without checking it first.
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                TopMost = true;
            }
        }

        private void panelCircle_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                TopMost = true;
            }
        }

        private void panelCustom_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                TopMost = true;
            }
        }

        private void panelMagnifier_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                TopMost = true;
            }
        }

        private void panelSpotlight_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                TopMost = true;
            }
        }

        private void FormMain_MouseLeave(object sender, EventArgs e) {
            // Leaving the form passes true in any mode, not only in magnifier mode.
            if (IsDeviceConnected) {
                magnifier.FilpLayerdValue(true);
            }
        }

        private void Settings_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                TopMost = true;
            }
        }

        private void comboBoxMenu_MouseMove(object sender, MouseEventArgs e) {
            if (IsDeviceConnected) {
                if (pointerView.getPointerMode() == MODE_MAGNIFIER) {
                    magnifier.FilpLayerdValue(false);
                }

                if (!TopMost) TopMost = true;
            }
        }
    }
}
