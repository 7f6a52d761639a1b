/*
 * Holds a calibration layout as nested objects: JsonCalibration holds a Calibration, which holds a
 * list of Gui, each with one Group of Rows. It also supplies a converter that maps a bool to WPF
 * visibility. Rows carries two sets of properties: the capitalised auto-properties store values
 * silently, while the lowercase wrappers store into them and raise PropertyChanged so bound
 * controls refresh.
 */
using NorneMex.Formating;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace NorneMex.Json
{
    public class JsonCalibration
    {
        public Calibration pat_calibration { get; set; }
    }

    public class Calibration
    {
        public string file_name { get; set; }
        public string file_version { get; set; }
        /// <summary>
        /// ObservableCollection raises change events when items are added or removed, which bound
        /// lists pick up.
        /// </summary>
        public ObservableCollection<Gui> gui { get; set; }
    }
    
    public class Rows : INotifyPropertyChanged
    {
        /// <summary>
        /// Numeric form of the address, kept in step only by the lowercase address setter; setting
        /// Address directly leaves it unchanged.
        /// </summary>
        public int addrInt;

        public string label { get; set; }
        public string Address { get; set; }

        public Packet.DataType type { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword default serve as a property name.
        /// </summary>
        public string @default { get; set; }
        public string min { get; set; }
        public string max { get; set; }
        public bool writable { get; set; }
        public bool Send { get; set; }
        public string WriteTb { get; set; }
        public string ReadTb { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raises the event only when at least one handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Setting Send directly skips the notification; only this wrapper raises it.
        /// </summary>
        public bool send
        {
            get { return Send; }
            set
            {
                Send = value;
                OnPropertyChanged("send");
            }
        }

        public string readTb
        {
            get { return ReadTb; }
            set
            {
                ReadTb = value;
                OnPropertyChanged("readTb");
            }
        }

        public string writeTb
        {
            get { return WriteTb; }
            set
            {
                WriteTb = value;
                OnPropertyChanged("writeTb");
            }
        }

        public string address
        {
            get { return Address; }
            set
            {
                Address = value;
                // Colons are dropped and the rest is read as hexadecimal, so "01:0A" becomes
                // "010A", which is 266. A null value or non-hex text throws here.
                addrInt = Convert.ToInt32(value.Replace(":", ""), 16);
            }
        }
    }

    public class Group
    {
        public bool visible { get; set; }
        public bool in_report { get; set; }
        public string text { get; set; } //header is deprecated
        public ObservableCollection<Rows> rows { get; set; }
    }

    public class Gui
    {
        public Group group { get; set; }
    }

    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo language)
        {
            // value must be a boxed bool: true gives Visible and false gives Collapsed.
            return (bool)value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo language)
        {
            // Only Visible maps back to true; Hidden and Collapsed both give false.
            return (System.Windows.Visibility)value == System.Windows.Visibility.Visible;
        }
    }
}
