/*
 * Runs the punch-clock window. On start it copies the sWork common setting into ScreenCom.sWork
 * and takes the first reader, unless ReaderList returns 1, 2 or 3. It then polls the card every
 * 500 ms. The buttons only choose the pending punch kind through SelectPunch, and ReadCard records
 * it. lastId makes a card punch once per placement. ReadCard stops the timer while it writes the
 * punch and shows the modal result, then restarts it.
 */
using SourceChord.Lighty;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using TimeRec.Class;

namespace TimeRec
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        private ICReaderLib.ICReaderLib iclib;
        private DBControler db;

        public const String ERR_MESSAGE1 = "ＩＣカードリーダが見つかりません。\r\n接続を確認してください。";
        public const String ERR_MESSAGE2 = "スマートカードリソースマネージャが稼働していません。\r\n正しくドライバがインストールされているか確認してください。";
        public const String ERR_MESSAGE3 = "このカードは登録されていません。";
        public const String ERR_MESSAGE4 = "データベースエラーです。\r\n打刻は登録されませんでした。";
        public const String ERR_MESSAGE5 = "スマートカードエラーです。\r\nＩＣカードリーダが正しく接続されているか確認してください。";

        public const String INFO_MESSAGE1 = "打刻の種類を選び、カードをかざしてください。";
        public const String INFO_TITLE = "打刻しました";
        public const String ERR_TITLE = "エラー";

        //選択中の打刻（ボタン）
        private int punch = DBControler.C_SYUSSYA;

        //読み取り中のカード（離れるまで１回だけ打刻）
        private string lastId = "";

        private string reader;

        //タイマー
        DispatcherTimer timer;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            iclib = new ICReaderLib.ICReaderLib();
            db = new DBControler();

            // 直行の出社時刻を設定から読み込む
            var settings = db.SelComAllSetting();
            if (settings != null)
            {
                foreach (var s in settings)
                {
                    if (s.Name == "sWork")
                    {
                        ScreenCom.sWork = s.Value;
                    }
                }
            }

            StringCollection readers = new StringCollection();
            int result = iclib.ReaderList(ref readers);
            // Each of these codes shows its message and returns before the timer exists, so no
            // card is ever read until the window is reopened.
            if (result == 1)
            {
                ShowMessage(ERR_MESSAGE1, Colors.Red);
                return;
            }
            else if (result == 2)
            {
                ShowMessage(ERR_MESSAGE2, Colors.Red);
                return;
            }
            else if (result == 3)
            {
                ShowMessage(ERR_MESSAGE5, Colors.Red);
                return;
            }
            reader = readers[0];

            SelectPunch(DBControler.C_SYUSSYA);

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += (sender, e) => ReadCard();
            timer.Start();
        }

        private void ShowMessage(string message, Color color)
        {
            LabelMessage.Content = message;
            LabelMessage.Foreground = new SolidColorBrush(color);
        }

        private void SelectPunch(int type)
        {
            punch = type;
            LabelPunch.Content = db.SetTypeName(type);
            ShowMessage(INFO_MESSAGE1, Colors.Blue);
        }

        /// <summary>
        /// 500ms毎にカードを読み、新しいカードなら打刻する
        /// </summary>
        private void ReadCard()
        {
            String id = "";
            DateTime da = DateTime.Now;
            // A failed read or an empty ID clears lastId, so the same card, lifted and laid down
            // again, is punched again.
            if (iclib.ReadID(reader, ref id, ref da) != 0 || id == "")
            {
                lastId = "";
                return;
            }
            if (id == lastId)
            {
                return;
            }
            lastId = id;

            // The modal dialog keeps the dispatcher pumping, so without this stop further ticks
            // would re-enter ReadCard while the box is open.
            timer.Stop();
            // The result is compared below with punch kinds, so it is taken as the card's latest
            // punch; only a SelSuc status from this lookup lets a punch be written.
            int latest = db.DkkCheck(id);
            int type = punch;
            if (db.status == (int)DBControler.Status.SelSuc)
            {
                switch (punch)
                {
                    case DBControler.C_SYUSSYA:
                        db.GoWorkInsert(0);
                        break;
                    case DBControler.C_TYOKKOU:
                        db.GoWorkInsert(1);
                        break;
                    case DBControler.C_TAISYA:
                        db.RetireInsert();
                        break;
                    case DBControler.C_TETUYA:
                        db.AllNightInsert();
                        break;
                    case DBControler.C_GAISYUTU:
                        // Outings are numbered from the latest punch: after C_MODORI a new outing
                        // is C_GAISYUTU2, after C_MODORI2 it is C_GAISYUTU3, and after anything
                        // else, C_MODORI3 included, it is plain C_GAISYUTU.
                        type = latest == DBControler.C_MODORI ? DBControler.C_GAISYUTU2
                            : latest == DBControler.C_MODORI2 ? DBControler.C_GAISYUTU3 : DBControler.C_GAISYUTU;
                        db.GoOutInsert(type);
                        break;
                    case DBControler.C_MODORI:
                        // A return pairs with the latest outing the same way: C_GAISYUTU2 gives
                        // C_MODORI2, C_GAISYUTU3 gives C_MODORI3, anything else C_MODORI.
                        type = latest == DBControler.C_GAISYUTU2 ? DBControler.C_MODORI2
                            : latest == DBControler.C_GAISYUTU3 ? DBControler.C_MODORI3 : DBControler.C_MODORI;
                        db.GoBackInsert(type);
                        break;
                }
            }

            SelectMessageMinWin box;
            // The inserts leave their outcome in db.status; the shown time is the clock now, not
            // the read time. Any status other than UpSuc or UserFal, including a lookup that never
            // reached the insert, shows the database error.
            if (db.status == (int)DBControler.Status.UpSuc)
            {
                box = new SelectMessageMinWin(SelectMessageMinWin.TYPE_INFO, INFO_TITLE, db.user + "\r\n" + db.SetTypeName(type) + " " + DateTime.Now.ToString("HH:mm"));
            }
            else if (db.status == (int)DBControler.Status.UserFal)
            {
                box = new SelectMessageMinWin(SelectMessageMinWin.TYPE_ERROR, ERR_TITLE, ERR_MESSAGE3);
            }
            else
            {
                box = new SelectMessageMinWin(SelectMessageMinWin.TYPE_ERROR, ERR_TITLE, ERR_MESSAGE4);
            }
            LightBox.ShowDialog(this, box);
            timer.Start();
        }

        private void ButtonSyussya_Click(object sender, RoutedEventArgs e)
        {
            SelectPunch(DBControler.C_SYUSSYA);
        }

        private void ButtonTyokkou_Click(object sender, RoutedEventArgs e)
        {
            SelectPunch(DBControler.C_TYOKKOU);
        }

        private void ButtonTaisya_Click(object sender, RoutedEventArgs e)
        {
            SelectPunch(DBControler.C_TAISYA);
        }

        private void ButtonGaisyutu_Click(object sender, RoutedEventArgs e)
        {
            SelectPunch(DBControler.C_GAISYUTU);
        }

        private void ButtonModori_Click(object sender, RoutedEventArgs e)
        {
            SelectPunch(DBControler.C_MODORI);
        }

        private void ButtonTetuya_Click(object sender, RoutedEventArgs e)
        {
            SelectPunch(DBControler.C_TETUYA);
        }
    }
}
