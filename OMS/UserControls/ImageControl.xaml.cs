/*
 * Displays an image supplied as a Stream. Setting the ImageStream dependency property decodes the
 * stream into a BitmapFrame and publishes it through Image with a change notification. A null,
 * empty or undecodable stream leaves Image null instead of throwing. ImageSize, IsPos and
 * IsPosKiosk are plain dependency properties with defaults M, false and false, and they have no
 * change callbacks here.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using OMS.Shared.Common.Enums.Files;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for ImageControl.xaml
    /// </summary>
    public partial class ImageControl : UserControl, INotifyPropertyChanged
    {
        private BitmapFrame _image;
        /// <summary>
        /// Image is a CLR property reported through INotifyPropertyChanged rather than a dependency
        /// property, and its setter raises PropertyChanged on every assignment, even when the value
        /// is the same.
        /// </summary>
        public BitmapFrame Image
        {
            get { return _image; }
            set
            {
                _image = value;
                OnPropertyChanged("Image");
            }
        }
        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register("ImageSize", typeof(ImageSize), typeof(ImageControl), new PropertyMetadata(ImageSize.M));

        public static readonly DependencyProperty ImageStreamProperty =
            DependencyProperty.Register("ImageStream", typeof(Stream), typeof(ImageControl), new PropertyMetadata(null, new PropertyChangedCallback(ImageChanged)));
        public static readonly DependencyProperty IsPosProperty = DependencyProperty.Register("IsPos", typeof(bool), typeof(ImageControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsPosKioskProperty = DependencyProperty.Register("IsPosKiosk", typeof(bool), typeof(ImageControl), new PropertyMetadata(false));


        /// <summary>
        /// A new non-null stream is decoded through Load. Assigning null, or a value equal to the
        /// old one, takes the else branch and clears Image.
        /// </summary>
        private static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != e.NewValue && e.NewValue != null)
            {
                var item = (ImageControl)d;
                item.Load();
            }
            else
            {
                ((ImageControl)d).Image = null;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public ImageControl()
        {
            InitializeComponent();
        }



        public Stream ImageStream
        {
            get => (Stream)GetValue(ImageStreamProperty);
            set => SetValue(ImageStreamProperty, value);
        }

        public ImageSize ImageSize
        {
            get => (ImageSize)GetValue(ImageSizeProperty);
            set => SetValue(ImageSizeProperty, value);
        }

        public bool IsPos
        {
            get => (bool)GetValue(IsPosProperty);
            set => SetValue(IsPosProperty, value);
        }

        public bool IsPosKiosk
        {
            get => (bool)GetValue(IsPosKioskProperty);
            set => SetValue(IsPosKioskProperty, value);
        }

        private BitmapFrame? ConvertStreamToImage(Stream imageStream)
        {
            try
            {
                // Length is checked first so that an empty stream gives null. A stream that cannot
                // report its length throws NotSupportedException, which the catch turns into null.
                if (imageStream.Length > 0)
                {
                    // OnLoad decodes and caches all pixels at creation, so the frame stays usable
                    // after the stream is closed or reused.
                    return BitmapFrame.Create(imageStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
                return null;
            }
            catch (Exception e)
            {
                // Any decode failure is swallowed, so a bad stream shows no image instead of
                // propagating the exception.
                return null;
            }
        }

        private void Load()
        {
            if (this.ImageStream != null)
            {
                var image = ConvertStreamToImage(this.ImageStream);
                Image = image;
            }
        }
    }
}
