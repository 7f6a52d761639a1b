/*
 * Downloads test records from a device over a serial port and exports them. Construction picks a
 * logo and an embedded JSON layout, then parses it into jsonFileRec, which supplies addresses,
 * record length and the CSV and Excel column orders. Every device exchange follows one pattern: a
 * ReadMsg is stored in PatCommunication.Instance.snd, a request is built with createRead,
 * SendAndReceive sends it, and the reply is read from PatCommunication.Instance.rcv. A download
 * reads the record count, fetches each record by address, decodes it through jsonFileRec into CSV
 * lines, Excel cells and an optional JSON log, then saves the CSV. The Excel export later reuses
 * the stored cells.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using NLog;
using NorneMex.Communication;
using NorneMex.Csv;
using NorneMex.Formating;
using NorneMex.Json;
using NorneMex.MSExcel;
using NorneMex.RecordTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace NorneMex.UI
{
    public partial class RecordsWindow : Window
    {
        #region Fields

        /// <summary>
        /// Used by SendAndReceive to log a rejected reply as ASCII text.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private static Logger loggerCsv = LogManager.GetLogger("Csv");
        #endregion Fields
    }
        public partial class RecordsWindow : Window
        {
            #region Fields

            /// <summary>
            /// Name of the manifest resource holding the record layout. SetLogo replaces this value
            /// in both of its branches before the constructor loads the layout.
            /// </summary>
            private string resourceName = "NorneMex.Json.Data_Logger.json";

            /// <summary>
            /// When true, a download first reads the device serial, then hands every decoded record
            /// and that serial to the JSON serializer.
            /// </summary>
            private bool createJsonLogOfRecords = false;
            private string deviceSerial;
            private JsonRecord jsonFileRec;

            /// <summary>
            /// Record layout copied from jsonFileRec by initVar_Json: the count address, the first
            /// record address and the record length.
            /// </summary>
            private Json.Record record;

            private List<Json.Structure> record_structure;

            private List<CsvOrder> csvorder;
            private List<ExcelOrder> excelorder;
            /// <summary>
            /// Record count read from the device. btnOpen_Click refuses 0 and values above 1500,
            /// while the download handler refuses only 0.
            /// </summary>
            private ushort numOfRecords;
            /// <summary>
            /// CSV lines of the last download, in record order, saved through CsvLog once the
            /// download ends.
            /// </summary>
            private List<string> csvStrArray;
            private List<RecordForExcel> recordsForExcel;
            private Json.Measurement[] recordsForJson;
            private JsonRecordsLog jsonLog;
            /// <summary>
            /// Excel cell text and red-colour flags, one row per record and one column per
            /// excelorder entry. Rows after a communication break stay unset.
            /// </summary>
            private string[,] excelStrArray;
            private bool[,] excel_Red_Color_Flag;

            /// <summary>
            /// This value is read during construction, so the Template_Eng_Path key must be present
            /// in the application config for the window to be created.
            /// </summary>
            private string template_Eng_Path = ConfigurationManager.AppSettings["Template_Eng_Path"].ToString();

            private string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

            /// <summary>
            /// Calibration GUI rows. The list stays empty until Load_CalibDataJson runs, and until
            /// then getDeviceSerial finds no serial row and returns "NA".
            /// </summary>
            private ObservableCollection<Gui> guiList = new ObservableCollection<Gui>();
            private JsonCalibration jsonFileCal = new JsonCalibration();

            /// <summary>
            /// Excel progress window, created on and owned by the thread from launchPbViewerThread.
            /// pbViewerShown is set once that window is shown.
            /// </summary>
            private ProgressBarWindow pbViewer = null;
            private ProgressWindow progressWindow;

            private Thread newWindowThread;
            private ManualResetEventSlim pbViewerShown = new ManualResetEventSlim(false);
            private CsvLog log = new CsvLog();

            #endregion Fields

            #region Constructors

            /// <summary>
            /// SetLogo must run before Load_Records_Json, because it chooses the resource name that
            /// Load_Records_Json reads.
            /// </summary>
            public RecordsWindow()
            {
                InitializeComponent();
                SetLogo();
                getPorts();
                Load_Records_Json();
            }

            #endregion Constructors

            #region Methods

            #region Private Methods

            /// <summary>
            /// An already open port is reused. On success the device is asked for its record count,
            /// which decides whether Download stays enabled.
            /// </summary>
            private void btnOpen_Click(object sender, RoutedEventArgs e)
            {
                bool res = PatCommunication.Instance.IsPortOpen(); //returns true if port is open
                if (!res)
                {
                    res = PatCommunication.Instance.openPort(cmbCom.Text);
                }

                if (res)
                {
                    btnOpen.IsEnabled = false;
                    btnRescan.IsEnabled = false;
                    btnClose.IsEnabled = true;
                    btnDownload.IsEnabled = true;
                    // Get Number Of Records
                    numOfRecords = getNumOfRec();

                    // A count of 0 or above 1500 leaves the port open but disables Download. The
                    // text keeps its previous colour.
                    if (numOfRecords == 0 || numOfRecords > 1500)
                    {
                        tbJsonRes.Text = "Number of record is :  " + numOfRecords.ToString();
                        btnDownload.IsEnabled = false;
                        return;
                    }

                    tbJsonRes.Text = "Number of record is: " + numOfRecords.ToString();
                    tbJsonRes.Foreground = new SolidColorBrush(Colors.Green);
                }
                else
                    MessageBox.Show("Error opening serial port!");

            }

            /// <summary>
            /// The buttons switch back only when the close succeeds; otherwise they stay as they
            /// were.
            /// </summary>
            private void btnClose_Click(object sender, RoutedEventArgs e)
            {
                if (PatCommunication.Instance.closePort()) 
                {
                    btnOpen.IsEnabled = true;
                    btnRescan.IsEnabled = true;
                    btnClose.IsEnabled = false;
                    btnDownload.IsEnabled = false;
                    btnExcel.IsEnabled = false;
                }
                else
                    MessageBox.Show("Error on closing serial port!");
            }

            /// <summary>
            /// Refills the port list and selects the first entry. Open is enabled only when a port
            /// ended up selected.
            /// </summary>
            private void getPorts()
            {
                string[] ports = PatCommunication.scanPorts();

                cmbCom.Items.Clear();

                foreach (string s in ports)
                {
                    cmbCom.Items.Add(s);
                }

                cmbCom.SelectedIndex = 0;

                if (cmbCom.SelectedValue != null)
                {
                    btnOpen.IsEnabled = true;
                }
                else
                {
                    btnOpen.IsEnabled = false;
                }
            }

            private void btnScan_Port_Click(object sender, RoutedEventArgs e)
            {
                getPorts();
            }

            /// <summary>
            /// Checks the parsed layout and computes field positions, reporting any failure in red.
            /// A Set_positions failure overwrites the Check_Json message.
            /// </summary>
            private void initVar_Json()
            {
                // CHECK IF JSON IS CORRECT
                if (!jsonFileRec.Check_Json())
                {
                    tbJsonRes.Text = "Error in Json file! Section is not correct length";
                    tbJsonRes.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                    tbJsonRes.Text = "";

                // SET POSITION ON RECORD SECTIONS 
                if (!jsonFileRec.Set_positions())
                {
                    tbJsonRes.Text = "Error in Json file! Positions are not correct";
                    tbJsonRes.Foreground = new SolidColorBrush(Colors.Red);
                }

                // These fields are copied even after a failed check, so a later download uses the
                // layout exactly as parsed.
                record = jsonFileRec.pat_record.record;
                record_structure = jsonFileRec.pat_record.record.structures;
                csvorder = jsonFileRec.pat_record.csv_order;
                excelorder = jsonFileRec.pat_record.excel_order;
            }

            /// <summary>
            /// Loads a layout the same way as Load_Records_Json, but from a file. A missing file
            /// shows a message and keeps the current layout.
            /// </summary>
            private void Load_Json(string jsonPath)
            {
                if (!File.Exists(jsonPath))
                {
                    MessageBox.Show("File not found: " + jsonPath, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                try
                {
                    string json = "";
                    using (StreamReader r = new StreamReader(jsonPath))
                    {
                        json = r.ReadToEnd();
                        jsonFileRec = JsonConvert.DeserializeObject<JsonRecord>(json);
                        tbFileName.Text = "Json file name: " + jsonFileRec.pat_record.file_name;
                        tbFileVersion.Text = "Json file version: " + jsonFileRec.pat_record.file_version;
                        initVar_Json();
                    }
                }
                catch
                {
                    // Any exception from reading, parsing or initVar_Json ends up here. At that
                    // point jsonFileRec may already hold the new object while the layout fields
                    // still hold the older values.
                    MessageBox.Show("Error in Json file " + jsonPath, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }

            /// <summary>
            /// Loads the layout embedded under resourceName. A missing resource gives a null
            /// stream, which makes the StreamReader constructor throw inside the try and show the
            /// same message.
            /// </summary>
            public void Load_Records_Json()
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    try
                    {
                        string json = "";
                        using (StreamReader r = new StreamReader(stream))
                        {
                            json = r.ReadToEnd();
                            jsonFileRec = JsonConvert.DeserializeObject<JsonRecord>(json);
                            tbFileName.Text = "Json file name: " + jsonFileRec.pat_record.file_name;
                            tbFileVersion.Text = "Json file version: " + jsonFileRec.pat_record.file_version;
                            initVar_Json();
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Error in Json file ", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
            }

            /// <summary>
            /// Loads calibration data and replaces guiList. This loader has no try, so parse errors
            /// reach the caller.
            /// </summary>
            private void Load_CalibDataJson(string jsonPath)
            {
                if (!File.Exists(jsonPath))
                {
                    MessageBox.Show("File not found: " + jsonPath, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                string json = "";
                using (StreamReader r = new StreamReader(jsonPath))
                {
                    json = r.ReadToEnd();
                    jsonFileCal = JsonConvert.DeserializeObject<JsonCalibration>(json);
                    guiList = jsonFileCal.pat_calibration.gui;
                }
            }

            /// <summary>
            /// Searches the groups in order and reads only the first row whose type is Serial. It
            /// returns "NA" when the port is closed, no such row exists, or the exchange fails.
            /// </summary>
            private string getDeviceSerial()
            {
                string res = "NA";
                if (PatCommunication.Instance.IsPortOpen())
                {
                    foreach (var g in guiList)
                    {
                        foreach (var r in g.group.rows)
                        {
                            if (r.type == Packet.DataType.Serial)
                            {
                                PatCommunication.Instance.snd = new ReadMsg();
                                PatCommunication.Instance.next_message = PatCommunication.Instance.snd.createRead(GetAddressFromRow(r), Packet.DataType.Serial, 0);

                                if (SendAndReceive())
                                {
                                    res = PatCommunication.Instance.rcv.GetRealDataToString();
                                }
                                return res;
                            }
                        }
                    }
                    return res;
                }
                else
                {
                    MessageBox.Show("Port is not open!", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                    return res;
                }
            }

            /// <summary>
            /// Reads the record count from the layout's count address and parses the reply text. A
            /// result of 0 means either an empty device or a failed exchange. Convert.ToUInt16
            /// throws on text that is not a number from 0 to 65535.
            /// </summary>
            private ushort getNumOfRec()
            {
                ushort res = 0;

                PatCommunication.Instance.snd = new ReadMsg();
                PatCommunication.Instance.next_message = PatCommunication.Instance.snd.createRead(ConvAddress(record.total_rec_num_address), Packet.DataType.TotalRecNum, 1);

                if (SendAndReceive())
                {
                    res = Convert.ToUInt16(PatCommunication.Instance.rcv.GetRealDataToString());
                }

                return res;
            }

            /// <summary>
            /// Fetches numOfRecords records one by one. Each exchange runs on the thread pool,
            /// while decoding and UI updates resume on the calling UI thread. Record i is read at
            /// first_address + i * length after a 20 ms pause. A failed exchange stops the loop and
            /// keeps what was decoded so far.
            /// </summary>
            private async Task getAllRecords()
            {
                this.Dispatcher.Invoke(() => tbRecords.Text = "");
                csvStrArray = new List<string>();
                recordsForExcel = new List<RecordForExcel>();
                jsonLog = new JsonRecordsLog();

                // Both arrays are sized before the loop, from the full count and the Excel column
                // count.
                excelStrArray = new string[numOfRecords, excelorder.Count];
                excel_Red_Color_Flag = new bool[numOfRecords, excelorder.Count];

                for (int i = 0; i < numOfRecords; i++)
                {
                    PatCommunication.Instance.snd = new ReadMsg();
                    PatCommunication.Instance.next_message = PatCommunication.Instance.snd.createRead(getRecAddress(record.first_address, i, record.length),
                        Packet.DataType.RAW, record.length);

                    await Task.Delay(20);
                    if (await Task.Run(() => SendAndReceive()))
                    {
                        byte[] rx_data;

                        rx_data = (byte[])PatCommunication.Instance.rcv.GetRealData();

                        // All these calls work on the shared jsonFileRec. Set_Values loads the raw
                        // bytes, so it must come first. The CSV line and JSON entry are taken
                        // before Check_PassFail, and the Excel row after it.
                        jsonFileRec.Set_Values(rx_data);

                        jsonFileRec.Check_ValidateOn();

                        jsonFileRec.Check_USB_Test();

                        jsonFileRec.Set_Color();

                        csvStrArray.Add(jsonFileRec.getCsvString());

                        if (createJsonLogOfRecords)
                        {
                            jsonLog.measuerements.Add(jsonFileRec.getJsonMeasurement());
                        }

                        jsonFileRec.Check_PassFail();
                        recordsForExcel.Add(jsonFileRec.getExcelString());

                        this.Dispatcher.Invoke(() => tbRecords.Text += csvStrArray.Last() + Environment.NewLine);
                        this.Dispatcher.Invoke(() => tbRecords.ScrollToEnd());
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() => tbJsonRes.Text = "Error in communication");
                        this.Dispatcher.Invoke(() => tbJsonRes.Foreground = new SolidColorBrush(Colors.Red));
                        break;
                    }
                    // Percent done, in integer arithmetic: with 3 records the bar shows 33, 66,
                    // then 100.
                    UpdateProgressBar(((i + 1) * 100) / numOfRecords);
                }

                // The JSON log is written once, after the loop, with the serial read before the
                // download started.
                if (createJsonLogOfRecords) {
                    jsonLog.setUpHeader(deviceSerial, "NOT_USED");
                    if (!JsonNetSerializer.SerializeRecordsToJson(jsonLog, deviceSerial))
                        MessageBox.Show("Error with serializaton of data record to Json file", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                // Copies only the rows actually downloaded. A section array longer than
                // excelorder.Count would throw IndexOutOfRangeException.
                for (int i = 0; i < recordsForExcel.Count; i++)
                {
                    for (int j = 0; j < recordsForExcel[i].section.Length; j++)
                    {
                        excelStrArray[i, j] = recordsForExcel[i].section[j].value;
                        excel_Red_Color_Flag[i, j] = recordsForExcel[i].section[j].red_color;
                    }
                }
            }

            /// <summary>
            /// Reads the count again instead of reusing the one from btnOpen_Click, and here
            /// refuses only a count of 0.
            /// </summary>
            private async void ButtonLoadJson_Click(object sender, RoutedEventArgs e)
            {
                numOfRecords = getNumOfRec();
                if (numOfRecords == 0)
                {
                    MessageBox.Show("No Records to read", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                tbJsonRes.Text = "Number of Records is: " + numOfRecords.ToString();
                tbJsonRes.Foreground = new SolidColorBrush(Colors.Green);

                if (createJsonLogOfRecords)
                {
                    deviceSerial = getDeviceSerial();
                }

                btnDownload.IsEnabled = false;
                btnClose.IsEnabled = false;

                // The progress window disables this window, and its Closed handler re-enables it
                // once CloseProgressBar runs.
                StartProgressBar();
                await getAllRecords();
              
                // The CSV file is written on the thread pool, and the handler continues only after
                // the save finishes.
                await Task.Run(() => {
                    log.Save(csvorder, csvStrArray);
                });

                CloseProgressBar();

                btnClose.IsEnabled = true;
                btnDownload.IsEnabled = true;
                // Excel export becomes available only after a download has run.
                btnExcel.IsEnabled = true;
            }

            /// <summary>
            /// Example: base "0x1000", multi 3 and rec_len 64 give 4096 + 192 = 4288 (0x10C0),
            /// returned as four bytes in machine byte order, C0 10 00 00 on little-endian systems.
            /// </summary>
            private byte[] getRecAddress(string base_address, int multi, int rec_len)
            {
                int start_add = Convert.ToInt32(base_address.Replace("0x", ""), 16);
                int offset = multi * rec_len;
                return BitConverter.GetBytes(start_add + offset);
            }

            private byte[] ConvAddress(string address)
            {
                return BitConverter.GetBytes(Convert.ToInt32(address.Replace("0x", ""), 16));
            }

            /// <summary>
            /// Row addresses use ':' between hex digit groups; for example, "00:20" becomes 0x0020
            /// = 32.
            /// </summary>
            private byte[] GetAddressFromRow(Rows selectedRow)
            {
                return BitConverter.GetBytes(Convert.ToInt32(selectedRow.address.Replace(":", ""), 16));
            }

            /// <summary>
            /// Sends the request already stored in PatCommunication.Instance.snd, so callers must
            /// set it first. On true, the reply is read from PatCommunication.Instance.rcv. A null
            /// reply returns false without a message.
            /// </summary>
            private bool SendAndReceive()
            {
                if (PatCommunication.Instance.IsPortOpen())
                {
                    byte[] snd = PatCommunication.Instance.snd.GetBytes();
                    byte[] rcv = PatCommunication.Instance.sndWithRcv(snd);
                    if (rcv != null)
                    {
                        if (PatCommunication.Instance.DataReceived(rcv))
                        {
                            return true;
                        }
                        else
                        {
                            MessageBox.Show("RX Packet incorrect!", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                            PatCommunication.Instance.discardPortBytes();
                            // The last two bytes of the reply are left out of the logged text.
                            logger.Debug("RX Packet incorrect! ASCII: " + System.Text.Encoding.ASCII.GetString(rcv, 0, rcv.Length - 2));
                            return false;
                        }
                    }
                    else
                        return false;
                }
                else
                {
                    MessageBox.Show("Port is not open!", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
                }
            }

            /// <summary>
            /// Proposes an .xlsx file name in the CSV log folder. Any exception from the export is
            /// shown as a message.
            /// </summary>
            private void Button_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.InitialDirectory = Path.Combine(CsvLog.root, CsvLog.path);
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.Title = "Save Excel File";
                    saveFileDialog.Filter = "Excel Files|*.xlsx";
                    saveFileDialog.FileName = CsvLog.Set_FileName(".xlsx");
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        string path = saveFileDialog.FileName;
                        SaveExcel(path);
                    }
                }
                catch (Exception ae)
                {
                    MessageBox.Show(ae.Message);
                }
            }

            /// <summary>
            /// The finally block disposes the workbook and closes the progress window even when
            /// saving fails. The success message appears only when no exception was thrown;
            /// otherwise the exception passes to Button_Click.
            /// </summary>
            private void SaveExcel(string path)
            {
                launchPbViewerThread("Saving data to Excel");

                Excel excel = null;
                try
                {
                    // The template path is taken relative to the application base directory.
                    excel = new Excel(AppDomain.CurrentDomain.BaseDirectory + template_Eng_Path, 1);

                    excel.SaveRecordListFast(path, excelStrArray, excel_Red_Color_Flag);
                }
                finally
                {
                    excel?.Dispose();
                    closepbViewer(pbViewer);
                }

                MessageBox.Show("File " + path + " saved!", "Saved");
            }

            /// <summary>
            /// Shows the Excel progress window on its own thread. WPF windows need an STA thread,
            /// and IsBackground lets the process exit without waiting for it. Wait blocks until
            /// that thread has shown the window, so pbViewer is assigned before closepbViewer uses
            /// it.
            /// </summary>
            private void launchPbViewerThread(string title)
            {
                newWindowThread = new Thread(() => ThreadStartingPoint(title));
                newWindowThread.SetApartmentState(ApartmentState.STA);
                newWindowThread.IsBackground = true;
                pbViewerShown.Reset();
                newWindowThread.Start();
                pbViewerShown.Wait();
            }

            /// <summary>
            /// Runs on the new thread. Dispatcher.Run keeps its message loop going until
            /// closepbViewer calls InvokeShutdown.
            /// </summary>
            private void ThreadStartingPoint(string title)
            {
                pbViewer = new ProgressBarWindow();
                pbViewer.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                pbViewer.Title = title;
                pbViewer.Show();
                pbViewerShown.Set();
                Dispatcher.Run();
            }

            /// <summary>
            /// Closes the window on its owning thread, then shuts down that thread's dispatcher,
            /// which ends Dispatcher.Run and lets the thread finish.
            /// </summary>
            private void closepbViewer(Window w)
            {
                if (w.Dispatcher.CheckAccess())
                    w.Close();
                else
                    w.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(w.Close));
                w.Dispatcher.InvokeShutdown();
            }

            private void MenuItem_Template_Click(object sender, RoutedEventArgs e)
            {
            }

            /// <summary>
            /// Disables this window while the progress window is open. The Closed handler
            /// re-enables it whether code or the user closes the progress window.
            /// </summary>
            private void StartProgressBar()
            {
                progressWindow = new ProgressWindow();
                IsEnabled = false;
                progressWindow.Closed += ProgressWindow_Closed;
                progressWindow.Show();
                progressWindow.UpdateProgress(0);
            }

            private void ProgressWindow_Closed(object sender, EventArgs e)
            {
                IsEnabled = true;
            }

            private void CloseProgressBar()
            {
                progressWindow.CloseProgressBar();
            }

            private void UpdateProgressBar(int i)
            {
                progressWindow.UpdateProgress(i);
            }

            /// <summary>
            /// Model T_2 gets its own logo and layout resource; every other model uses the default
            /// logo with the H_0 layout.
            /// </summary>
            private void SetLogo()
            {
                if (CST.Constants.model == App.PAT_Model.T_2)
                {
                    Img_logo.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Logos/t_2/logo.png"));
                    resourceName = "NorneMex.Json.Data_Logger_T_2.json";
                }
                else
                {
                    Img_logo.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/UI/Logo.png"));
                    resourceName = "NorneMex.Json.Data_Logger_H_0.json";
                }
            }
        }
    #endregion Private Methods

    #endregion Methods

    #region Classes

    public partial class ProgressBarWindow : Window
    {
        #region Constructors

        /// <summary>
        /// The bar only shows activity: it is indeterminate, and SaveExcel never sets a value on
        /// it.
        /// </summary>
        public ProgressBarWindow()
        {
            InitializeComponent();
            pbStatus.IsIndeterminate = true;
        }

        #endregion Constructors
    }

    #endregion Classes
}
