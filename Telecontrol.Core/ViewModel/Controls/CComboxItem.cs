using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Controls
{
    /// <summary>
    /// One dropdown entry; Value holds the ID string, Tag the referenced object, Text what is
    /// shown.
    /// </summary>
    internal class CComboxItem : CBaseViewModel
    {
        #region Fields

        private string _Image;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Index of Combobox Entry 
        /// </summary>
        /// <remarks>used for checking and character translation</remarks>
        public String Index { get; set; }

        /// <summary>
        /// Display-Text of Combobox Entry
        /// </summary>
        public String Text { get; set; }

        /// <summary>
        /// Value of Combobox Entry
        /// </summary>
        public String Value { get; set; }

        /// <summary>
        /// Reference to an Element, ..., null possible
        /// </summary>
        public Object Tag { get; set; }

        /// <summary>
        /// Path to Image
        /// </summary>
        public String ImageString
        {
            get { return _Image; }
            set
            {
                // Assigning null keeps the previous image and raises no change notification.
                if (value != null)
                {
                    // Relative names get the "/Resources/" prefix, e.g. "Event16.png" becomes
                    // "/Resources/Event16.png".
                    _Image = value.StartsWith("/Resources/") ? value : "/Resources/" + value;
                    // Loaded as a pack URI from the Telecontrol.Core assembly, so the image must
                    // be built into that assembly as a resource.
                    Image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component"+_Image));
                    PropChanged("ImageString");
                }
            }
        }

        /// <summary>
        /// Image-Source for Displaying in Combobox
        /// </summary>
        public ImageSource Image { get; set; }

        /// <summary>
        /// Defaults to black so entries that set no color match ungrayed signals.
        /// </summary>
        public Brush Foreground { get; set; } = System.Windows.Media.Brushes.Black;
        #endregion Properties

        #region CTor
        #endregion CTor

        #region Methods

        public override string ToString()
        {
            return Text;
        }

        #endregion Methods

        #region Interface methods
        #endregion Interface methods

    }
}
