/*
 * A single status entry for display, whose ImageString setter also loads the matching image from
 * the assembly's resources.
 */
using System;
using System.Windows.Media;

namespace TelecontrolCore.Data.Status
{
    public class CStatus
    {
        private string _Image = string.Empty;

        public int Number { get; set; }
        public string Time { get; set; }
        public ImageSource Image { get; set; }
        public string ImageString 
        { 
            get
            {
                return _Image;
            }
            set
            {
                _Image = value.StartsWith("/Resources/") ? value : "/Resources/" + value;
                if (!string.IsNullOrEmpty(value))
                    Image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component" + _Image));
            }
        }
        public object Source { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }

        public CStatus() { }

        public CStatus(int iNumber, string sTime, object oSource, string sImage, string sCategory, string sDescription)
        {
            this.Description = sDescription;
            this.Time = sTime;
            this.Number = iNumber;
            // Setting ImageString here also loads Image.
            this.ImageString = sImage;
            this.Category = sCategory;
            this.Source = oSource;
        }
    }
}
