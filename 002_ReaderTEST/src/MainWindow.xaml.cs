/*
 * Guides the user through finding an IC card reader, reading a card's ID twice and checking that
 * both reads match. The detect button asks the library for the reader list, fills the combo box
 * and reveals Start. Start begins a 500 ms timer that polls ReadID on the selected reader. The
 * first accepted ID goes to LabelID1 and the second to LabelID2, after which polling stops and the
 * two are compared. The step buttons share one position, and each handler hides the current one
 * and shows the next.
 */
using ICReaderLib;
using System;
using System.Collections.Specialized;
using System.Media;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace ReaderTEST
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Created once in the constructor and shared by the detect handler and every polling tick.
        /// </summary>
        public ICReaderLib.ICReaderLib iclib;

        /// <summary>
        /// Played after each accepted read so the user hears that the card was taken.
        /// </summary>
        public const String SDPATH = @"C:\Windows\Media\notify.wav";

        /// <summary>
        /// Messages 1 to 3 match ReaderList statuses 1, 2 and 3. Message 4 appears when ReadID
        /// returns 1 or when the two IDs differ.
        /// </summary>
        public const String ERR_MESSAGE1 = "ＩＣカードリーダが見つかりません。\r\n接続を確認してください。";
        public const String ERR_MESSAGE2 = "スマートカードリソースマネージャが稼働していません。\r\n正しくドライバがインストールされているか確認してください。";
        public const String ERR_MESSAGE3 = "スマートカードエラーです。\r\nＩＣカードリーダが正しく接続されているか確認してください。";
        public const String ERR_MESSAGE4 = "IDが特定できないため、このカードは使うことはできません。";
       
        public const String INFO_MESSAGE1 = "カードリーダーが複数検出された場合は、使用するデバイスを選択してください。";
        public const String INFO_MESSAGE2 = "正常終了しました。\r\n問題は検出されませんでした。";

        /// <summary>
        /// Red is used for error text and blue for information text in LabelMessage.
        /// </summary>
        SolidColorBrush m_red, m_blue;


        //タイマー
        DispatcherTimer timer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            iclib = new ICReaderLib.ICReaderLib();

            m_red = new SolidColorBrush(Colors.Red);
            m_blue = new SolidColorBrush(Colors.Blue);

            // This must run after InitializeComponent because it uses the controls created from
            // XAML.
            shokika();
        }

        /// <summary>
        ///  初期化
        /// </summary>
        private void shokika()
        {
            ButtonKensyutsu.Visibility = System.Windows.Visibility.Visible;
            ButtonStart.Visibility = System.Windows.Visibility.Hidden;
            Button1st.Visibility = System.Windows.Visibility.Hidden;
            Button2nd.Visibility = System.Windows.Visibility.Hidden;
            ButtonEnd.Visibility = System.Windows.Visibility.Hidden;

            // Giving every button ButtonStart's margin and width stacks them in one spot, so
            // toggling Visibility makes them look like one button that changes with the step.
            Button1st.Margin = ButtonStart.Margin;
            Button2nd.Margin = ButtonStart.Margin;
            ButtonEnd.Margin = ButtonStart.Margin;
            ButtonKensyutsu.Margin = ButtonStart.Margin;

            Button1st.Width = ButtonStart.Width;
            Button2nd.Width = ButtonStart.Width;
            ButtonEnd.Width = ButtonStart.Width;
            ButtonKensyutsu.Width = ButtonStart.Width;

            LabelID1.Content = "";
            LabelID2.Content = "";

            LabelMessage.Content = "";

        }


        /// <summary>
        /// 開始ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            int err = 0;
            LabelMessage.Content = "";

            // The timer is kept in a field so the Tick handler can stop it after the second read.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);

            //起動直後はまだIDがないから、最初にに入力したIDはLabelID1に、２回目はLavelID2に格納
            int count = 0;

            // The lambda captures count, so its value persists across ticks. While it is 0, no ID
            // has been stored yet.
            timer.Tick += (sender2, e2) =>
            {
                err = 0;


                String id = "";
                DateTime da = System.DateTime.Now;

                // The reader name comes from the combo box selection, and the ID comes back
                // through the ref argument. A status of 0 with an empty ID changes nothing.
                err = iclib.ReadID(ComboBoxIC.SelectedItem.ToString(), ref id, ref da);

                // Example: one tick reads "A", so LabelID1 becomes "A" and count becomes 1. A
                // later tick reads "A" again, so LabelID2 is set and the labels match. Nothing
                // waits for the card to be removed, so a card left on the reader can supply both
                // reads on consecutive ticks.
                if (err == 0 && id != "")
                {
                    //初回は１回目格納
                    if (count == 0)
                    {
                        LabelID1.Content = id;
                        Button1st.Visibility = System.Windows.Visibility.Hidden;
                        Button2nd.Visibility = System.Windows.Visibility.Visible;

                        count++;

                        SoundPlayer sound1 = new SoundPlayer(SDPATH);
                        sound1.Play();
                    }
                    else
                    {
                        //２回目格納して終了
                        LabelID2.Content = id;
                        Button2nd.Visibility = System.Windows.Visibility.Hidden;
                        ButtonEnd.Visibility = System.Windows.Visibility.Visible;

                        // Without this, count stays at 1 and every later tick would overwrite
                        // LabelID2 and replay the sound.
                        timer.Stop();

                        SoundPlayer sound2 = new SoundPlayer(SDPATH);
                        sound2.Play();

                        // Both Content values hold the ID strings, so Equals compares them by
                        // value.
                        if (LabelID1.Content.Equals(LabelID2.Content))
                        {
                            LabelMessage.Content = INFO_MESSAGE2;
                            LabelMessage.Foreground = m_blue;
                        }
                        else
                        {
                            LabelMessage.Content = ERR_MESSAGE4;
                            LabelMessage.Foreground = m_red;
                        }

                    }
                }
                else if (err == 1)
                {
                    // Status 1 means the card answered with no ID. Polling goes on, so another
                    // card can be held to the reader.
                    LabelMessage.Content = ERR_MESSAGE4;
                    LabelMessage.Foreground = m_red;
                }
                else if (err == 2)
                {
                    // Status 2 leaves the labels as they are, and polling continues on the next
                    // tick.
                    return;
                }

            };

            timer.Start();

            ButtonStart.Visibility = System.Windows.Visibility.Hidden;
            Button1st.Visibility = System.Windows.Visibility.Visible;

            return;
        }

        private void Button1st_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Button2nd_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ButtonEnd_Click(object sender, RoutedEventArgs e)
        {
            // Returns the window to the detection step. Clearing the list means Start can only run
            // again after a new detection fills it.
            ButtonEnd.Visibility = System.Windows.Visibility.Hidden;
            ButtonKensyutsu.Visibility = System.Windows.Visibility.Visible;

            ComboBoxIC.Items.Clear();
            LabelMessage.Content = "";
            LabelID1.Content = "";
            LabelID2.Content = "";
        }

        private void ButtonKensyutsu_Click(object sender, RoutedEventArgs e)
        {
            int result = 0;

            ComboBoxIC.Items.Clear();
            LabelMessage.Content = "";

            // ReaderList fills this collection. Its status codes are 0 for success, 1 for no
            // reader, 2 when the smart card service is not running, and 3 for a smart card error.
            StringCollection readers = new StringCollection();
            result = iclib.ReaderList(ref readers);

            // Each failure returns early and leaves the detect button visible, so the user can
            // retry after fixing the connection.
            if (result == 0)
            {
                LabelMessage.Content = INFO_MESSAGE1;
                LabelMessage.Foreground = m_blue;
            }
            else if (result == 1)
            {
                LabelMessage.Content = ERR_MESSAGE1;
                LabelMessage.Foreground = m_red;
                return;
            }
            else if (result == 2)
            {
                LabelMessage.Content = ERR_MESSAGE2;
                LabelMessage.Foreground = m_red;
                return;
            }
            else if (result == 3)
            {
                LabelMessage.Content = ERR_MESSAGE3;
                LabelMessage.Foreground = m_red;
                return;
            }

            for (int i = 0; i < readers.Count; i++)
            {
                ComboBoxIC.Items.Add(readers[i]);
            }

            // Preselecting the first reader gives ReadID a name even when the user never opens the
            // list.
            ComboBoxIC.SelectedIndex = 0;
            ButtonKensyutsu.Visibility = System.Windows.Visibility.Hidden;
            ButtonStart.Visibility = System.Windows.Visibility.Visible;
        }

     

    }

    
}
