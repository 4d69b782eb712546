/*
 * Shows a message panel whose kind (normal, error, info or warning) selects either a green title
 * bar or an embedded icon, and whose buttons record the user's choice in public flags before
 * closing. The four-argument constructor stores the kind, title and body, and sets button
 * visibility and captions. The Loaded handler applies the stored values to the controls, so they
 * appear only once the control loads. Callers read isOK and isGW after the panel closes.
 */
using System;
using SourceChord.Lighty;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Interop;

namespace TimeRec
{
    /// <summary>
    /// SelectMessageWin.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectMessageWin : UserControl
    {
        /// <summary>
        /// True only after the insert or go-to-work button closes the panel; cancel leaves it
        /// false.
        /// </summary>
        public bool isOK;

        /// <summary>
        /// Set only by the go-to-work button, which also sets isOK, so isGW being true implies isOK
        /// is true.
        /// </summary>
        public bool isGW;

        //確認ウィンドウを表示
        public const int TYPE_NORMAL = 0;

        //エラーウィンドウを表示
        public const int TYPE_ERROR = 1;

        //インフォメーションウィンドウを表示
        public const int TYPE_INFO = 2;

        //ワーニングウィンドウを表示
        public const int TYPE_WARNING = 3;

        /// <summary>
        /// Holds one of the TYPE_ constants; any other value leaves the default look, with no icon
        /// or title color applied.
        /// </summary>
        int type;

        /// <summary>
        /// This form leaves type at 0 (normal) and the title and body empty.
        /// </summary>
        public SelectMessageWin()
        {
            InitializeComponent();

            isOK = false;
        }

        /// <summary>
        /// p is the TYPE_ kind, t the title and b the body text. f is the button mode: 1 shows the
        /// go-to-work button, 2 hides it, and any other value (e.g. 0) hides it and relabels the
        /// remaining two buttons as a yes/no pair.
        /// </summary>
        public SelectMessageWin(int p, string t, string b, int f)
        {
            InitializeComponent();

            type = p;
            title = t;
            body = b;

            //フラグが1なら出社ボタンを表示
            if (f == 1)
                GoWorkBtn.Visibility = Visibility.Visible;
            //フラグが2なら出社ボタンを表示しない
            else if (f == 2)
                GoWorkBtn.Visibility = Visibility.Collapsed;
            else
            {
                GoWorkBtn.Visibility = Visibility.Collapsed;
                InsertBtn.Content = "はい";
                CancelButton.Content = "いいえ";
            }

            isOK = false;
            isGW = false;
        }

        private string title = "";

        private string body = "";

        /// <summary>
        /// Runs after the control has loaded, so the fields stored by the constructor are pushed to
        /// the controls here rather than there.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            switch (type)
            {
                case TYPE_NORMAL:
                    CanvasTitle.Background = new SolidColorBrush(Colors.Green);
                    break;
                case TYPE_ERROR:
                    // The resource name must match the embedded resource exactly, including its
                    // namespace and folder prefix.
                    System.IO.Stream stream1 = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TimeRec.Resource.Delete-48x48.png");
                    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(stream1);
                    // GetHbitmap creates a separate GDI handle that the Bitmap's Dispose does not
                    // free, hence the DeleteObject call below.
                    IntPtr hBitmap1 = bmp.GetHbitmap();

                    ImageIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap1,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    // Released after the BitmapSource is built, since the BitmapSource keeps its
                    // own pixel copy; each icon case repeats this release order.
                    DeleteObject(hBitmap1);
                    bmp.Dispose();
                    stream1.Dispose();

                    break;
                case TYPE_INFO:
                    System.IO.Stream stream2 = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TimeRec.Resource.Information-48x48.png");
                    System.Drawing.Bitmap bmp2 = new System.Drawing.Bitmap(stream2);
                    IntPtr hBitmap2 = bmp2.GetHbitmap();

                    ImageIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap2,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(hBitmap2);
                    bmp2.Dispose();
                    stream2.Dispose();

                    break;
                case TYPE_WARNING:
                    System.IO.Stream stream3 = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("TimeRec.Resource.Warning-48x48.png");
                    System.Drawing.Bitmap bmp3 = new System.Drawing.Bitmap(stream3);
                    IntPtr hBitmap3 = bmp3.GetHbitmap();

                    ImageIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap3,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(hBitmap3);
                    bmp3.Dispose();
                    stream3.Dispose();

                    break;
            }

            // Title and body are set for every type, including values outside the TYPE_ constants.
            LabelTitle.Content = title;
            LabelBody.Text = body;
        }

        private void InsertBtn_Click(object sender, RoutedEventArgs e)
        {
            isOK = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            isOK = false;
            this.Close();
        }

        /// <summary>
        /// Also counts as confirmation, so callers that check only isOK still proceed.
        /// </summary>
        private void GoWorkBtn_Click(object sender, RoutedEventArgs e)
        {
            isGW = true;
            isOK = true;
            this.Close();
        }

        /// <summary>
        /// Native GDI release for the HBITMAP handles created in UserControl_Loaded.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
