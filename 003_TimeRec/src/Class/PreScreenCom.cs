/*
 * Holds one process-wide set of display settings in a static class: the main window's X and Y
 * values, a time text, five message slots, three picture slots, three information slots, and font
 * settings for time and non-time text. Each setting is a private static field with a public static
 * property that reads or writes it directly. The class does not validate, convert or compare
 * anything. Until some caller assigns a value, readers get the initial value: 0 for numbers and
 * null for strings. Every reader in the application sees the most recent assignment.
 */
using System.Windows;

namespace TimeRec.Class
{
    /// <summary>
    /// Being static, the class cannot be instantiated and holds a single copy of every value. The
    /// field initializers below run before any member is first used, so the first reader always
    /// gets 0 or null and never an unset state.
    /// </summary>
    public static class PreScreenCom
    {

        //スクリーンサイズ
        private static double _mainWinX = 0; //WinBaseX
        /// <summary>
        /// Kept as double, like the picture and information positions, so the values can go
        /// straight into WPF layout properties without a cast. Nothing here limits the values, so
        /// negative numbers or NaN are stored as given.
        /// </summary>
        private static double _mainWinY = 0; //WinBaseY

        //表示時刻
        private static string _dispTime = null; //Dateformat_TimeForm

        //メッセージ設定
        private static int _messeage1Is = 0; //Messeage_SettingIS1
        /// <summary>
        /// Message slot 1 is four parallel fields: an int flag, the text, a start value and an end
        /// value. Slots 2 to 5 repeat the same layout, so adding a slot means adding four fields
        /// and four matching properties.
        /// </summary>
        private static string _messeage1Str = null; //Messeage_Setting1
        /// <summary>
        /// Start and end are kept as raw strings and never parsed here. An end earlier than its
        /// start, or text that is not a date at all, is stored as given, and any check is left to
        /// the code that reads them.
        /// </summary>
        private static string _messeage1Start = null; //Messeage_TimeStart1
        private static string _messeage1End = null; //Messeage_TimeEnd1
        /// <summary>
        /// Slots are fully independent. Setting slot 2 has no effect on slot 1, and nothing
        /// prevents several slots from having the same text or overlapping periods.
        /// </summary>
        private static int _messeage2Is = 0; //Messeage_SettingIS2
        private static string _messeage2Str = null; //Messeage_Setting2
        private static string _messeage2Start = null; //Messeage_TimeStart2
        private static string _messeage2End = null; //Messeage_TimeEnd2
        private static int _messeage3Is = 0; //Messeage_SettingIS3
        private static string _messeage3Str = null; //Messeage_Setting3
        private static string _messeage3Start = null; //Messeage_TimeStart3
        private static string _messeage3End = null; //Messeage_TimeEnd3
        private static int _messeage4Is = 0; //Messeage_SettingIS4
        private static string _messeage4Str = null; //Messeage_Setting4
        private static string _messeage4Start = null; //Messeage_TimeStart4
        private static string _messeage4End = null; //Messeage_TimeEnd4
        private static int _messeage5Is = 0; //Messeage_SettingIS5
        private static string _messeage5Str = null; //Messeage_Setting5
        private static string _messeage5Start = null; //Messeage_TimeStart5
        private static string _messeage5End = null; //Messeage_TimeEnd5

        //画像設定
        private static int _picture1Is = 0; //Picture_SettingIS1
        /// <summary>
        /// Picture slot 1 pairs a file name string with an X and Y position. The position defaults
        /// to 0, so a slot whose position was never set reads as 0,0.
        /// </summary>
        private static string _picture1File = null; //Picture_File1
        private static double _picture1PosX = 0; //Picture_PositionX1
        private static double _picture1PosY = 0; //Picture_PositionY1
        private static int _picture2Is = 0; //Picture_SettingIS2
        private static string _picture2File = null; //Picture_File2
        private static double _picture2PosX = 0; //Picture_PositionX2
        private static double _picture2PosY = 0; //Picture_PositionY2
        private static int _picture3Is = 0; //Picture_SettingIS3
        private static string _picture3File = null; //Picture_File3
        private static double _picture3PosX = 0; //Picture_PositionX3
        private static double _picture3PosY = 0; //Picture_PositionY3

        //情報設定（インフォメーション設定）
        private static int _info1Is = 0; //Information_SettingIS1
        /// <summary>
        /// Information slots hold a URL string plus a position and a size as doubles. The size also
        /// starts at 0, so a reader that never gets a size assigned sees a zero width and height.
        /// </summary>
        private static string _info1Url = null; //Information_Url1
        private static double _info1PosX = 0; //Information_PositionX1
        private static double _info1PosY = 0; //Information_PositionY1
        private static double _info1SizeX = 0; //Information_SizeX1
        private static double _info1SizeY = 0; //Information_SizeY1
        private static int _info2Is = 0; //Information_SettingIS2
        private static string _info2Url = null; //Information_Url2
        private static double _info2PosX = 0; //Information_PositionX2
        private static double _info2PosY = 0; //Information_PositionY2
        private static double _info2SizeX = 0; //Information_SizeX2
        private static double _info2SizeY = 0; //Information_SizeY2
        private static int _info3Is = 0; //Information_SettingIS3
        private static string _info3Url = null; //Information_Url3
        private static double _info3PosX = 0; //Information_PositionX3
        private static double _info3PosY = 0; //Information_PositionY3
        private static double _info3SizeX = 0; //Information_SizeX3
        private static double _info3SizeY = 0; //Information_SizeY3

        //表示書式設定
        private static string _timeFont = null; //Dateformat_TimeFont
        /// <summary>
        /// The font names and the two sizes are strings, so a size such as "24" still has to be
        /// parsed by its reader. All four stay null until assigned.
        /// </summary>
        private static string _nonTimeFont = null; //Dateformat_NonTimeFont
        private static string _timeSize = null; //Dateformat_TimeSize
        private static string _nonTimeSize = null; //Dateformat_NonTimeSize
        /// <summary>
        /// Style and weight are plain ints. This class keeps no table turning those numbers into
        /// WPF FontStyle or FontWeight values, so that mapping belongs to whatever reads them.
        /// </summary>
        private static int _timeFontStyle = 0; //Dateformat_TimeStyle
        private static int _nonTimeFontStyle = 0; //Dateformat_NonTimeStyle
        private static int _timeFontWeight = 0; //Dateformat_TimeWeight
        private static int _nonTimeFontWeight = 0; //Dateformat_NonTimeWeight


            //ゲッター、セッター
            //============================================================

        public static double MainWinX //スクリーンX
        {
            // Every property in the class follows this pattern: the getter returns the field
            // unchanged and the setter stores the value with no checks. Reading right after a
            // write always returns exactly what was written.
            get { return _mainWinX; }
            set { _mainWinX = value; }
        }

        public static double MainWinY //スクリーンY
        {
            get { return _mainWinY; }
            set { _mainWinY = value; }
        }

        public static string DispTime //表示時刻情報
        {
            get { return _dispTime; }
            set { _dispTime = value; }
        }

        public static int Messeage1Is //メッセージ設定１設定
        {
            // Although the value acts as a flag, any int is accepted, not just 0 and 1. Code
            // testing it should not assume only two values can appear.
            get { return _messeage1Is; }
            set { _messeage1Is = value; }
        }

        public static string Messeage1Str //メッセージ設定１文
        {
            get { return _messeage1Str; }
            set { _messeage1Str = value; }
        }

        public static string Messeage1Start //メッセージ設定１表示開始日時
        {
            // Because this is a string, comparing two start values as text follows character
            // order, not time order. Parse them first when order matters.
            get { return _messeage1Start; }
            set { _messeage1Start = value; }
        }

        public static string Messeage1End //メッセージ設定１表示終了日時
        {
            get { return _messeage1End; }
            set { _messeage1End = value; }
        }

        public static int Messeage2Is //メッセージ設定２設定
        {
            // Slot 2's flag starts at 0 just like slot 1's, so every slot reads as 0 until a
            // setter runs.
            get { return _messeage2Is; }
            set { _messeage2Is = value; }
        }

        public static string Messeage2Str //メッセージ設定２文
        {
            get { return _messeage2Str; }
            set { _messeage2Str = value; }
        }

        public static string Messeage2Start //メッセージ設定２表示開始日時
        {
            get { return _messeage2Start; }
            set { _messeage2Start = value; }
        }

        public static string Messeage2End //メッセージ設定２表示終了日時
        {
            get { return _messeage2End; }
            set { _messeage2End = value; }
        }

        public static int Messeage3Is //メッセージ設定３設定
        {
            get { return _messeage3Is; }
            set { _messeage3Is = value; }
        }

        public static string Messeage3Str //メッセージ設定３文
        {
            get { return _messeage3Str; }
            set { _messeage3Str = value; }
        }

        public static string Messeage3Start //メッセージ設定３表示開始日時
        {
            get { return _messeage3Start; }
            set { _messeage3Start = value; }
        }

        public static string Messeage3End //メッセージ設定３表示終了日時
        {
            get { return _messeage3End; }
            set { _messeage3End = value; }
        }

        public static int Messeage4Is //メッセージ設定４設定
        {
            get { return _messeage4Is; }
            set { _messeage4Is = value; }
        }

        public static string Messeage4Str //メッセージ設定４文
        {
            get { return _messeage4Str; }
            set { _messeage4Str = value; }
        }

        public static string Messeage4Start //メッセージ設定４表示開始日時
        {
            get { return _messeage4Start; }
            set { _messeage4Start = value; }
        }

        public static string Messeage4End //メッセージ設定４表示終了日時
        {
            get { return _messeage4End; }
            set { _messeage4End = value; }
        }

        public static int Messeage5Is //メッセージ設定５設定
        {
            get { return _messeage5Is; }
            set { _messeage5Is = value; }
        }

        public static string Messeage5Str //メッセージ設定５文
        {
            get { return _messeage5Str; }
            set { _messeage5Str = value; }
        }

        public static string Messeage5Start //メッセージ設定５表示開始日時
        {
            get { return _messeage5Start; }
            set { _messeage5Start = value; }
        }

        public static string Messeage5End //メッセージ設定５表示終了日時
        {
            get { return _messeage5End; }
            set { _messeage5End = value; }
        }

        public static int Picture1Is //画像設定１設定
        {
            // As with the message flags, any int can be stored here and there is no boolean
            // conversion.
            get { return _picture1Is; }
            set { _picture1Is = value; }
        }

        public static string Picture1File //画像設定１ファイル名
        {
            // Holds only the name string. No file is opened or checked here, so a missing file
            // only shows up when a reader tries to load it.
            get { return _picture1File; }
            set { _picture1File = value; }
        }

        public static double Picture1PosX //画像設定１表示位置Ｘ
        {
            // Assigning only the X position leaves Y at its previous value or at 0. The two
            // coordinates are never written together.
            get { return _picture1PosX; }
            set { _picture1PosX = value; }
        }

        public static double Picture1PosY //画像設定１表示位置Ｙ
        {
            get { return _picture1PosY; }
            set { _picture1PosY = value; }
        }

        public static int Picture2Is //画像設定２設定
        {
            get { return _picture2Is; }
            set { _picture2Is = value; }
        }

        public static string Picture2File //画像設定２ファイル名
        {
            get { return _picture2File; }
            set { _picture2File = value; }
        }

        public static double Picture2PosX //画像設定２表示位置Ｘ
        {
            get { return _picture2PosX; }
            set { _picture2PosX = value; }
        }

        public static double Picture2PosY //画像設定２表示位置Ｙ
        {
            get { return _picture2PosY; }
            set { _picture2PosY = value; }
        }

        public static int Picture3Is //画像設定３設定
        {
            get { return _picture3Is; }
            set { _picture3Is = value; }
        }

        public static string Picture3File //画像設定３ファイル名
        {
            get { return _picture3File; }
            set { _picture3File = value; }
        }

        public static double Picture3PosX //画像設定３表示位置Ｘ
        {
            get { return _picture3PosX; }
            set { _picture3PosX = value; }
        }

        public static double Picture3PosY //画像設定３表示位置Ｙ
        {
            get { return _picture3PosY; }
            set { _picture3PosY = value; }
        }

        public static int Info1Is //情報設定１設定
        {
            // The flag for information slot 1 is separate from its URL, so a nonzero flag can sit
            // beside a null URL if only the flag was set.
            get { return _info1Is; }
            set { _info1Is = value; }
        }

        public static string Info1Url //情報設定１URL
        {
            // The URL is kept as plain text and is not parsed into a Uri, so badly formed text is
            // stored without error.
            get { return _info1Url; }
            set { _info1Url = value; }
        }

        public static double Info1PosX //情報設定１表示位置Ｘ
        {
            get { return _info1PosX; }
            set { _info1PosX = value; }
        }

        public static double Info1PosY //情報設定１表示位置Ｙ
        {
            get { return _info1PosY; }
            set { _info1PosY = value; }
        }

        public static double Info1SizeX //情報設定１サイズ横
        {
            // A size of 0 or less is stored as given. A reader that uses it for a control's width
            // should expect such values.
            get { return _info1SizeX; }
            set { _info1SizeX = value; }
        }

        public static double Info1SizeY //情報設定１サイズ縦
        {
            get { return _info1SizeY; }
            set { _info1SizeY = value; }
        }

        public static int Info2Is //情報設定２設定
        {
            get { return _info2Is; }
            set { _info2Is = value; }
        }

        public static string Info2Url //情報設定２URL
        {
            get { return _info2Url; }
            set { _info2Url = value; }
        }

        public static double Info2PosX //情報設定２表示位置Ｘ
        {
            get { return _info2PosX; }
            set { _info2PosX = value; }
        }

        public static double Info2PosY //情報設定２表示位置Ｙ
        {
            get { return _info2PosY; }
            set { _info2PosY = value; }
        }

        public static double Info2SizeX //情報設定２サイズ横
        {
            get { return _info2SizeX; }
            set { _info2SizeX = value; }
        }

        public static double Info2SizeY //情報設定２サイズ縦
        {
            get { return _info2SizeY; }
            set { _info2SizeY = value; }
        }

        public static int Info3Is //情報設定３設定
        {
            get { return _info3Is; }
            set { _info3Is = value; }
        }

        public static string Info3Url //情報設定３URL
        {
            get { return _info3Url; }
            set { _info3Url = value; }
        }

        public static double Info3PosX //情報設定３表示位置Ｘ
        {
            get { return _info3PosX; }
            set { _info3PosX = value; }
        }

        public static double Info3PosY //情報設定３表示位置Ｙ
        {
            get { return _info3PosY; }
            set { _info3PosY = value; }
        }

        public static double Info3SizeX //情報設定３サイズ横
        {
            get { return _info3SizeX; }
            set { _info3SizeX = value; }
        }

        public static double Info3SizeY //情報設定３サイズ縦
        {
            get { return _info3SizeY; }
            set { _info3SizeY = value; }
        }

        /// <summary>
        /// The time text and the non-time text each get their own font property, so changing one
        /// never changes the other.
        /// </summary>
        public static string TimeFont //時刻フォント
        {
            get { return _timeFont; }
            set { _timeFont = value; }
        }

        public static string NonTimeFont //日時以外フォント
        {
            get { return _nonTimeFont; }
            set { _nonTimeFont = value; }
        }

        public static string TimeSize //時刻サイズ
        {
            // The size text is passed through untouched. Because it can hold text with no digits,
            // a reader should use a parse that can fail, such as TryParse.
            get { return _timeSize; }
            set { _timeSize = value; }
        }

        public static string NonTimeSize //日時以外サイズ
        {
            get { return _nonTimeSize; }
            set { _nonTimeSize = value; }
        }

        public static int TimeFontStyle //時刻フォントスタイル
        {
            // The initial value 0 is what a reader gets when no style was ever assigned, so the
            // reader's mapping must handle 0.
            get { return _timeFontStyle; }
            set { _timeFontStyle = value; }
        }

        public static int NonTimeFontStyle //日時以外フォントスタイル
        {
            get { return _nonTimeFontStyle; }
            set { _nonTimeFontStyle = value; }
        }

        public static int TimeFontWeight //時刻フォントウェイト
        {
            // The weight number is stored as given. Mapping it to a font weight is done by the
            // reader, as with the style above.
            get { return _timeFontWeight; }
            set { _timeFontWeight = value; }
        }

        public static int NonTimeFontWeight //日時以外フォントウェイト
        {
            // The last property, matching the one above but for non-time text. Any new setting
            // added to the class needs both a field and a property like this one.
            get { return _nonTimeFontWeight; }
            set { _nonTimeFontWeight = value; }
        }

    }
}
