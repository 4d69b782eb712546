/*
 * Shows a small message control whose header is styled by a type code and whose labels show a
 * title and a body. The constructor stores the type, title and body, and the Loaded handler
 * applies them: type 0 gets a green header, and types 1 to 3 get an icon loaded from an embedded
 * PNG. The two button handlers set isOK and close the control, so a caller reads isOK afterwards
 * to learn which button was pressed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Drawing;

using System.Reflection;
using SourceChord.Lighty;


namespace TimeRec {
    /// <summary>
    /// Logique d'interaction pour SelectMessageMinWin.xaml
    /// </summary>
    public partial class SelectMessageMinWin : System.Windows.Controls.UserControl {
        /// <summary>
        /// Both constructors start this at false, the insert button sets it to true and the cancel
        /// button sets it to false.
        /// </summary>
        public bool isOK;
        public bool isGW;

        /// <summary>
        /// Used to free the GDI bitmap handle that GetHbitmap creates, which disposing the Bitmap
        /// does not release.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject([In] IntPtr hObject);

        public const int TYPE_NORMAL = 0; // nomal
        public const int TYPE_ERROR = 1; // error
        public const int TYPE_INFO = 2; // info
        public const int TYPE_WARNING = 3; // warning

        /// <summary>
        /// Read only in the Loaded handler, where 0 to 3 line up with the TYPE_ constants above.
        /// </summary>
        private int type = 0; // 0 – 標準, 1 – エラー, 2 – 情報, 3 – 警告
        private string title ="";
        private string body ="";

        /// <summary>
        /// Leaves type at 0 and title and body empty, so Loaded gives a green header with blank
        /// labels.
        /// </summary>
        public SelectMessageMinWin() {
            InitializeComponent();
            isOK = false;
        }

        public SelectMessageMinWin(int p, string t, string b) {
            InitializeComponent();
            type = p;
            title = t;
            body = b;
            isOK = false;
            isGW = false;
        }

        /// <summary>
        /// Runs once the control loads, so the constructor's values are already set. A type outside
        /// 0 to 3 matches no case, so the header and icon keep their XAML look, while the labels
        /// are still filled below.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            switch (type) {
                case 0:
                    CanvasTitle.Background = new SolidColorBrush(System.Windows.Media.Colors.Green);
                    break;
                case 1:
                    {
                        // GetManifestResourceStream returns null when no embedded resource has
                        // this exact name.
                        var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TimeRec.Resource.Delete-48x48.png");
                        var bmp = new Bitmap(stream);
                        IntPtr hBitmap3 = bmp.GetHbitmap();
                        // The pixels are copied into a WPF BitmapSource, so the GDI handle is no
                        // longer needed afterwards.
                        ImageIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                            hBitmap3, IntPtr.Zero, Int32Rect.Empty,
                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                        // Without this call, each load of the control would leave one GDI object
                        // allocated.
                        DeleteObject(hBitmap3);
                        bmp.Dispose();
                        stream.Dispose();
                    }
                    break;
                case 2:
                    {
                        var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TimeRec.Resource.Information-48x48.png");
                        var bmp = new Bitmap(stream);
                        IntPtr hBitmap3 = bmp.GetHbitmap();
                        ImageIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                            hBitmap3, IntPtr.Zero, Int32Rect.Empty,
                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                        DeleteObject(hBitmap3);
                        bmp.Dispose();
                        stream.Dispose();
                    }
                    break;
                case TYPE_WARNING:
                    {
                        var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TimeRec.Resource.Warning-48x48.png");
                        var bmp = new Bitmap(stream);
                        IntPtr hBitmap3 = bmp.GetHbitmap();
                        ImageIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                            hBitmap3, IntPtr.Zero, Int32Rect.Empty,
                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                        DeleteObject(hBitmap3);
                        bmp.Dispose();
                        stream.Dispose();
                    }
                    break;
            }
            // These labels are set after the switch, so every type, including unknown ones, shows
            // its text.
            LabelTitle.Content = title;
            LabelBody.Text = body;
        }

        /// <summary>
        /// Sets isOK before closing, so a caller that checks it afterwards sees the confirmation.
        /// </summary>
        private void InsertBtn_Click(object sender, RoutedEventArgs e) {
            isOK = true;
            this.Close();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            isOK = false;
            this.Close();
        }
    }
}
