using System.ComponentModel;
using System.Windows;

namespace TalraNia.ZENTEVEX.Dac.Models
{
    /// <summary>
    /// FileDetails holds a file's name, processing status, display color and location
    /// and notifies bindings at the frontend when they change.
    /// </summary>
    public class FileDetails : INotifyPropertyChanged
    {
        private string status;
        /// <summary>
        /// Holds the color value after the high-contrast substitution in the Color setter, so the
        /// getter can return a different string from the one assigned.
        /// </summary>
        private string color;

        public string UniqueName { get; set; }
        public string FileName { get; set; }

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                OnPropertyChanged("Status");
            }
        }
        public string Color
        {
            get
            {
                return color;
            }
            set
            {
                //if colors are inverted due to high contrast mode in windows makes the black color automatically invert to white color for the processed converison state
                if (SystemParameters.HighContrast && value == "Black")
                {
                    color = "White";
                }
                else
                {
                    color = value;
                }
                OnPropertyChanged("Color");
            }
        }
        
        private System.Uri locationuri;
        public System.Uri LocationUri
        {
            get
            {
                return locationuri;
            }
            set
            {
                locationuri = value;

                OnPropertyChanged("LocationUri");
            }
        }

        public override string ToString()
        {
            return "FileName " + FileName + " Status " + Status;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null reference.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
