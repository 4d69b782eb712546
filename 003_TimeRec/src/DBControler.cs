/*
 * Records and reports time stamps in a local MySQL database. It writes stamp rows with numeric
 * type codes, reads the latest stamp, and builds per-day views for a period that merge raw stamps
 * with later edits. It also computes work-time figures per day, deletes stamps in bulk after
 * backing them up, and maintains users, administrators and aggregation settings. Every public
 * method opens its own connection through DbConnect, runs its SQL, closes through DbDisConnect,
 * and reports its outcome in the shared status field instead of throwing. Card-based methods first
 * call SelId, which fills userId, usercode and user; the stamp insert methods then write whatever
 * userId the last DkkCheck or SelId left, so a card lookup must come first. SearchMonth and
 * SearchAggMonth produce one row per day of a period ending on a closing day, and SearchAggMonth
 * passes each row through SetAggTimes and its minute-based helpers.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;

namespace TimeRec
{
    /// <summary>
    /// Every method reuses the single conn and status fields, so two overlapping calls on one
    /// instance would replace each other's connection and result code; callers run one operation at
    /// a time and read status afterwards.
    /// </summary>
    class DBControler
    {
        /// <summary>
        /// Type codes stored in the type column of t_dakoku and t_dakoku_edit; the period views
        /// switch on them to choose a grid column. GoWorkInsert writes this code, and it fills
        /// SyussyaTime when a period is displayed.
        /// </summary>
        public const int C_SYUSSYA = 1;
        /// <summary>
        /// Written by RetireInsert and shown as TaisyaTime; SelLatestDakoku treats a previous day
        /// whose last stamp has this code as a closed day and answers 0.
        /// </summary>
        public const int C_TAISYA = 2;
        /// <summary>
        /// Codes 3 to 8 fill the Gaisyutu1/Modori1, Gaisyutu2/Modori2 and Gaisyutu3/Modori3 columns
        /// in that order; callers choose them when calling GoOutInsert and GoBackInsert, and
        /// SetAggTimes subtracts the span of each pair from worked time.
        /// </summary>
        public const int C_GAISYUTU = 3;
        public const int C_MODORI = 4;
        public const int C_GAISYUTU2 = 5;
        public const int C_MODORI2 = 6;
        public const int C_GAISYUTU3 = 7;
        public const int C_MODORI3 = 8;
        /// <summary>
        /// Written by AllNightInsert; every reader of stamps for the period views files a stamp of
        /// this code under the day before its timestamp.
        /// </summary>
        public const int C_TETUYA = 9;
        /// <summary>
        /// GoWorkInsert adds a row of this code beside the code-1 row when flg is not 0. In the
        /// views any non-empty stamp value sets TyokkouFlg to "*", and an edit whose value is "1"
        /// or "0" sets or clears it.
        /// </summary>
        public const int C_TYOKKOU = 10;
        /// <summary>
        /// Drives TyokkiFlg the same way code 10 drives TyokkouFlg. DbConnect also reuses this
        /// value, 11, as its limit of connection attempts.
        /// </summary>
        public const int C_TYOKKI = 11;
        /// <summary>
        /// Code 12 feeds Bikou; in the views only an edit's after value supplies the text.
        /// </summary>
        public const int C_BIKOU = 12;

        /// <summary>
        /// Name of the user found by the last successful SelId; SearchAggMonth passes it together
        /// with usercode to EmployeeOneSelect to find the user's aggregation group.
        /// </summary>
        public string user;
        /// <summary>
        /// Like user, it is only overwritten when SelId finds a row or meets an exception other
        /// than the two recognised messages.
        /// </summary>
        public string usercode;
        /// <summary>
        /// The user's sn from t_user as text, written to the user column of every stamp and edit
        /// row. SelId sets it to null before searching, so null after a lookup means the card
        /// matched no active user.
        /// </summary>
        public string userId;
        /// <summary>
        /// Replaced by a new connection on each DbConnect and disposed by DbDisConnect, so no open
        /// connection is carried from one public call to the next.
        /// </summary>
        private MySqlConnection conn;

        /// <summary>
        /// Counts consecutive failed open attempts inside DbConnect's recursion; it is reset to 0
        /// only after a successful Open.
        /// </summary>
        private int connCnt;

        // ステータスコード
        public enum Status
        {
            /// <summary>
            /// SelSuc is 0 and UpSuc 1, and each implicit value follows the one before it, so
            /// UserFal is 2; the codes are stored as plain ints in status and compared as ints by
            /// callers.
            /// </summary>
            SelSuc,                                 //帳から正常に取得
            UpSuc,                                  //帳のデータを正常に取得
            UserFal,                                //利用者データがNULL
            /// <summary>
            /// The explicit 90 restarts the numbering, so UpFal below becomes 91.
            /// </summary>
            DBError = 90,                           //データベースのエラー
            /// <summary>
            /// UpFal (91) marks an insert refused because an active row with the same key already
            /// exists, as in AdminInsert, EmployeeInsert and InsertAggSetting.
            /// </summary>
            UpFal,                                  //関数失敗
            /// <summary>
            /// DBNonIns (95) is set by DbConnect only for the no-host-reachable message, and in
            /// that case no retry is made.
            /// </summary>
            DBNonIns = 95,                          //データベース未導入
            /// <summary>
            /// DBNon (99) is set when DbConnect's attempts run out and by most catch blocks when a
            /// command runs on a connection that never opened.
            /// </summary>
            DBNon = 99,                             //データベースアクセス不可
            /// <summary>
            /// Other (999) is the starting value of status and what DkkCheck and SelLatestDakoku
            /// return on failure; IsAdmin also writes 97, which is not a member.
            /// </summary>
            Other = 999,                            //その他例外
        }

        /// <summary>
        /// Outcome of the most recent call. Most methods return void or a list that may be partly
        /// filled, so callers must read this after every call; it starts at Other until a method
        /// sets something else.
        /// </summary>
        public int status = (int)Status.Other;


        /// <summary>
        /// Indexed by (int)DayOfWeek, so Sunday gives "0" and Saturday "6"; SetAggTimes looks for
        /// this digit inside the setting's WorkDay text.
        /// </summary>
        private string[] Weekd = { "0", "1", "2", "3", "4", "5", "6" };

        //********************
        //データベース接続
        //********************
        private void DbConnect()
        {
            // Counted before trying, so the recursion stops after eleven attempts: the counter
            // reaches 11, the value of C_TYOKKI, on the eleventh consecutive failure.
            connCnt++;
            try
            {

                // A fresh connection object is built from this fixed local connection string on
                // every call; the previous conn, already disposed by DbDisConnect, is never
                // reused.
                string connStr = "server=localhost;user id=dakoku;password=<password>;database=db_imdakoku";
                conn = new MySqlConnection(connStr);
                conn.Open();
                // Resetting after success gives the next operation a full set of attempts. Success
                // does not touch status; each caller writes its own success code afterwards.
                connCnt = 0;
            }

            catch( MySqlException e)
            {
                // Failures are only logged and recorded in status and the method returns normally.
                // The caller then runs its command on a connection that is not open, the library
                // throws its closed-connection message, and the callers' handlers match that text.
                Console.WriteLine("ERROR: " + e.Message);
                // This exact library message means no host answered, so the method gives up at
                // once and reports DBNonIns instead of retrying.
                if (e.Message == "Unable to connect to any of the specified MySQL hosts.")
                {
                    status = (int)Status.DBNonIns;
                    return;
                }
                // Any other MySQL error retries by recursion; each level has its own try, so at
                // most eleven nested calls are made.
                if (connCnt < C_TYOKKI)
                {
                    DbConnect();
                }
                else
                {
                    // Reached on the eleventh consecutive failure. connCnt stays at 11 until a
                    // later Open succeeds, so a later call that fails again reaches this branch on
                    // its first attempt.
                    status = (int)Status.DBNon;
                }
            }
            
        }

        //********************
        //データベース切断
        //********************
        private void DbDisConnect()
        {
            // Close then Dispose: after this the connection object cannot be reopened, which is
            // why every operation calls DbConnect again instead of reusing conn.
            conn.Close();
            conn.Dispose();
        }

        //********************
        //最新打刻取得
        //********************
        public int SelLatestDakoku(string userID)
        {
            MySqlCommand cmd;

            // num carries the answer: a type code from today, 0 when the user has no open day, or
            // one of the special values below.
            int num;
            int res;

            try
            {
                // Opens its own connection; when called from DkkCheck, SelId has already opened
                // and closed a separate one.
                DbConnect();
                // The inner query takes the latest undeleted dakoku of the server's current day
                // for this user, comparing '%Y%m%d' strings so any time on that day matches; the
                // outer query returns that row's type.
                cmd = new MySqlCommand
                    ("SELECT type FROM t_dakoku WHERE dakoku = (SELECT Max(dakoku) FROM t_dakoku " +
                    "WHERE DATE_FORMAT(t_dakoku.dakoku,'%Y%m%d') = DATE_FORMAT(CURRENT_TIMESTAMP, '%Y%m%d')" +
                    "AND USER = @user AND Not del_flag = 1)", conn);
                // userID is the user's sn as text, as SelId stores it.
                cmd.Parameters.AddWithValue("@user", userID);
                // ExecuteScalar returns null when the outer query yields no row, which happens
                // when the user has no undeleted stamp on that day.
                if (cmd.ExecuteScalar() != null)
                {
                    // The command runs a second time to read the value, and type is unboxed
                    // directly to int.
                    num = (int)cmd.ExecuteScalar();
                    cmd.Dispose();
                    DbDisConnect();
                    return num;
                }
                // Only the first command is released here; the connection stays open for the
                // previous-day query.
                cmd.Dispose();

                //当日データが無かった場合は昨日のデータを取得して勤務状態をチェック
                num = 0;
                // Same lookup shifted back one day through CURRENT_TIMESTAMP - interval 1 day,
                // used only when nothing was stamped on the current day.
                cmd = new MySqlCommand
                    ("SELECT type FROM t_dakoku WHERE dakoku = (SELECT Max(dakoku) FROM t_dakoku " +
                    "WHERE DATE_FORMAT(t_dakoku.dakoku,'%Y%m%d') = DATE_FORMAT(CURRENT_TIMESTAMP - interval 1 day, '%Y%m%d')" +
                    "AND USER = @user AND Not del_flag = 1)", conn);
                cmd.Parameters.AddWithValue("@user", userID);
                if (cmd.ExecuteScalar() != null)
                {
                    res = (int)cmd.ExecuteScalar();

                    cmd.Dispose();
                    DbDisConnect();

                    // A previous day whose last stamp has code 2 counts as closed, so 0 is
                    // returned, the same as no stamp at all.
                    if (res == C_TAISYA)
                    {
                        return num;
                    }

                    // Any other last type from the previous day returns 99, the numeric value of
                    // Status.DBNon, which lies outside the type codes 1 to 12; the status field
                    // itself is not changed here.
                    return res = (int)Status.DBNon;
                }
                cmd.Dispose();
                DbDisConnect();
                // No stamp on either day also returns 0.
                return num;
            }


            catch (Exception e)
            {
                // In this handler the closed-connection text maps to DBError and the
                // missing-object text to DBNon; whatever the message, the return value is Other
                // (999).
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBError;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBNon;
                }
                DbDisConnect();
                res = (int)Status.Other;
                return res;
            }
        }

        //********************
        //最新打刻時間取得
        //********************
        public DateTime? SelLatestDakokuTime(string cardId)
        {
            DateTime? dkTime;

            try
            {
                // Resolves the card first; SelId sets status and userId, and the two checks below
                // read both.
                SelId(cardId);

                // A database failure during the card lookup returns null and keeps the status
                // SelId set.
                if (status == (int)Status.DBNon || status == (int)Status.DBError)
                {
                    return null;
                }
                else if (userId == null)
                {
                    // No active user holds this card, so there is nothing to look up.
                    status = (int)Status.UserFal;
                    return null;
                }

                DbConnect();
                // Same latest-of-today lookup as SelLatestDakoku, but it returns the dakoku
                // timestamp instead of its type.
                MySqlCommand cmd = new MySqlCommand
                    ("SELECT dakoku FROM t_dakoku WHERE dakoku = (SELECT Max(dakoku) FROM t_dakoku " +
                    "WHERE DATE_FORMAT(t_dakoku.dakoku,'%Y%m%d') = DATE_FORMAT(CURRENT_TIMESTAMP, '%Y%m%d')" +
                    "AND USER = @user AND Not del_flag = 1)", conn);
                cmd.Parameters.AddWithValue("@user", userId);
                // With no row the scalar is null and the cast gives a null DateTime?, while status
                // still becomes SelSuc; null together with SelSuc therefore means the user has no
                // stamp today.
                dkTime = (DateTime?)cmd.ExecuteScalar();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.SelSuc;
                return dkTime;
            }


            catch (NullReferenceException)
            {
                // 打刻データが存在しなかったとき
                status = (int)Status.SelSuc;
                // The NullReferenceException handler reports the same outcome as an empty result:
                // SelSuc and null.
                return null;
            }
            catch (Exception e)
            {
                // Messages other than these two leave status at the value SelId set; the method
                // returns null in every failure case.
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
                return null;
            }
        }

        //********************
        //打刻可否判定
        //********************
        public int DkkCheck(string cardId)
        {
            // Cleared here and again inside SelId, so a card without an active user leaves userId
            // null for the insert methods that follow.
            userId = null;
            try
            {
                // The userId found here stays in the field and is what GoWorkInsert, RetireInsert
                // and the other insert methods write, so calling DkkCheck is the step that selects
                // the user to be stamped.
                SelId(cardId);
                if (status == (int)Status.DBNon || status == (int)Status.DBError)
                {
                    // Failures return Other (999), which is never a type code, so callers can tell
                    // them apart from stamp results.
                    return (int)Status.Other;
                }
                else if (userId == null)
                {
                    status = (int)Status.UserFal;
                    return (int)Status.Other;
                }

                // Returns today's latest type, 0 for none, 99 when the previous day did not end
                // with code 2, or 999 when SelLatestDakoku caught an exception.
                int num = SelLatestDakoku(userId);
                // status becomes SelSuc even when SelLatestDakoku returned 999, so in that case
                // the return value, not status, carries the failure.
                status = (int)Status.SelSuc;
                return num;
            }


            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
                return (int)Status.Other;
            }
        }

        //********************
        //出社打刻登録
        //********************
        public void GoWorkInsert(int flg)
        {
            try
            {
                // Preset to Other so that a failure whose message matches neither text below still
                // leaves a non-success code.
                status = (int)Status.Other;

                // userId must have been set by a prior DkkCheck or SelId on this instance;
                // otherwise nothing is written and UserFal is reported.
                if (userId != null)
                {
                    DbConnect();
                    MySqlCommand cmd;
                    // flg 0 stamps the server's current time; any other value records a stamp at a
                    // fixed time of day taken from ScreenCom.sWork, plus a code-10 row.
                    if (flg == 0)
                    {
                        // The type code is concatenated into the SQL and only the user is a
                        // parameter; del_flag starts at 0 so the read queries, which skip del_flag
                        // = 1, see the row.
                        cmd = new MySqlCommand
                         ("Insert into t_dakoku (`dakoku`, `user`, `type`, `del_flag`, `create_date`, `update_date`) values (NOW(), @user, " + C_SYUSSYA.ToString()
                         + ", 0, NOW(), NOW())", conn);
                        cmd.Parameters.AddWithValue("@user", userId);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        cmd = new MySqlCommand
                         ("Insert into t_dakoku (`dakoku`, `user`, `type`, `del_flag`, `create_date`, `update_date`) values (@dakoku, @user, " + C_SYUSSYA.ToString() + ", 0, NOW(), NOW())", conn);
                        // The timestamp text is today's date in the current culture's short date
                        // format, a space, ScreenCom.sWork and ":00"; with sWork "09:00" it ends
                        // in " 09:00:00", and the server has to parse the whole text as a
                        // datetime.
                        cmd.Parameters.AddWithValue("@dakoku", DateTime.Now.ToShortDateString()
                         + " " + TimeRec.Class.ScreenCom.sWork
                         + ":00");
                        cmd.Parameters.AddWithValue("@user", userId);
                        cmd.ExecuteNonQuery();
                        // Second row with the same timestamp and code 10, so the views mark
                        // TyokkouFlg on that day; both rows go through the one open connection.
                        cmd = new MySqlCommand
                        ("Insert into t_dakoku (`dakoku`, `user`, `type`, `del_flag`, `create_date`, `update_date`) values (@dakoku, @user, " + C_TYOKKOU.ToString() + ", 0, NOW(), NOW())", conn);
                        cmd.Parameters.AddWithValue("@dakoku", DateTime.Now.ToShortDateString()
                        + " " + TimeRec.Class.ScreenCom.sWork
                        + ":00");
                        cmd.Parameters.AddWithValue("@user", userId);
                        cmd.ExecuteNonQuery();
                    }
                    cmd.Dispose();
                    DbDisConnect();
                    // UpSuc is set only after every insert and the disconnect completed without an
                    // exception.
                    status = (int)Status.UpSuc;

                }
                else
                {
                    status = (int)Status.UserFal;
                }
            }
            catch (Exception e)
            {
                // Any other message keeps the preset Other.
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //退社打刻登録
        //********************
        public void RetireInsert()
        {
            try
            {
                status = (int)Status.Other;

                // Depends on the userId left by the last card lookup, exactly like GoWorkInsert.
                if (userId != null)
                {
                    DbConnect();
                    // Same insert shape as GoWorkInsert with flg 0, using code 2 and the server's
                    // NOW() as the stamp time.
                    MySqlCommand cmd = new MySqlCommand
                        ("Insert into t_dakoku (`dakoku`, `user`, `type`, `del_flag`, `create_date`, `update_date`) values (NOW(), @user, " + C_TAISYA.ToString()
                        + ", 0, NOW(), NOW())", conn);
                    cmd.Parameters.AddWithValue("@user", userId);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    DbDisConnect();
                    status = (int)Status.UpSuc;
                }
                else
                {
                    status = (int)Status.UserFal;
                }
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //徹夜打刻登録
        //********************
        public void AllNightInsert()
        {
            try
            {
                status = (int)Status.Other;

                if (userId != null)
                {
                    DbConnect();
                    // Writes code 9 at NOW(); readers subtract one day from such a stamp, so it
                    // appears against the previous date in the period views.
                    MySqlCommand cmd = new MySqlCommand
                        ("Insert into t_dakoku (`dakoku`, `user`, `type`, `del_flag`, `create_date`, `update_date`) values (NOW(), @user, " + C_TETUYA.ToString()
                        + ", 0, NOW(), NOW())", conn);
                    cmd.Parameters.AddWithValue("@user", userId);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    DbDisConnect();
                    status = (int)Status.UpSuc;
                }
                else
                {
                    status = (int)Status.UserFal;
                }
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //外出打刻登録
        //********************
        public void GoOutInsert(int sbt)
        {
            try
            {
                status = (int)Status.Other;

                if (userId != null)
                {
                    DbConnect();
                    // sbt is written as the type without checking, so the caller decides the code;
                    // 3, 5 or 7 land in the first, second or third Gaisyutu column when the day is
                    // displayed.
                    MySqlCommand cmd = new MySqlCommand
                        ("Insert into t_dakoku (`dakoku`, `user`, `type`, `del_flag`, `create_date`, `update_date`) values (NOW(), @user, " + sbt.ToString()
                        + ", 0, NOW(), NOW())", conn);
                    cmd.Parameters.AddWithValue("@user", userId);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    DbDisConnect();
                    status = (int)Status.UpSuc;
                }
                else
                {
                    status = (int)Status.UserFal;
                }
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //戻り打刻登録
        //********************
        public void GoBackInsert(int sbt)
        {
            try
            {
                status = (int)Status.Other;

                if (userId != null)
                {
                    DbConnect();
                    // Same statement as GoOutInsert; codes 4, 6 or 8 fill the matching Modori
                    // columns when the day is displayed.
                    MySqlCommand cmd = new MySqlCommand
                        ("Insert into t_dakoku (`dakoku`, `user`, `type`, `del_flag`, `create_date`, `update_date`) values (NOW(), @user, " + sbt.ToString()
                        + ", 0, NOW(), NOW())", conn);
                    cmd.Parameters.AddWithValue("@user", userId);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    DbDisConnect();
                    status = (int)Status.UpSuc;
                }
                else
                {
                    status = (int)Status.UserFal;
                }
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //打刻データ全削除
        //********************
        public void DkkDelete()
        {
            try
            {
                // If DbConnect failed, BeginTransaction below throws and the outer handler sets
                // status before any data is touched.
                DbConnect();
                //トランザクションを開始
                MySqlCommand cmd = conn.CreateCommand();
                // All six statements share this transaction, so a failure anywhere rolls back the
                // deletes together with the backup copies.
                MySqlTransaction trans = conn.BeginTransaction();

                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    //勤怠テーブルバックアップ
                    cmd.CommandText = "INSERT INTO t_dakoku_bk(dakoku, USER, TYPE, attr, del_flag, create_date, update_date) SELECT dakoku, USER, TYPE, attr, del_flag, create_date, update_date FROM t_dakoku";
                    // Copies every row of t_dakoku, including rows with del_flag = 1, into the
                    // backup table.
                    cmd.ExecuteNonQuery();
                    // Stamps delete_date on backup rows that still lack one; rows copied by
                    // earlier runs already carry a date, so only the rows just copied change.
                    cmd.CommandText = "UPDATE t_dakoku_bk SET delete_date = NOW() WHERE delete_date IS NULL";
                    cmd.ExecuteNonQuery();

                    //編集テーブルバックアップ
                    cmd.CommandText = "INSERT INTO t_dakokuedit_bk(dakoku, USER, TYPE, before_val, after_val, create_date) SELECT dakoku, USER, TYPE, before_val, after_val, create_date FROM t_dakoku_edit";
                    // The edit history is copied the same way before its own table is emptied
                    // below.
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "UPDATE t_dakokuedit_bk SET delete_date = NOW() WHERE delete_date IS NULL";
                    cmd.ExecuteNonQuery();

                    //打刻削除
                    cmd.CommandText = "DELETE FROM t_dakoku";
                    // The deletes come after both backups, so every removed row already has a copy
                    // inside the same transaction.
                    cmd.ExecuteNonQuery();

                    //打刻編集削除
                    cmd.CommandText = "DELETE FROM t_dakoku_edit";
                    cmd.ExecuteNonQuery();

                    // A single commit after all six statements makes the backup and the deletion
                    // visible together.
                    trans.Commit();

                    cmd.Dispose();
                    trans.Dispose();

                    DbDisConnect();
                    status = (int)Status.UpSuc;

                }
                catch (Exception e)
                {
                    //ロールバック
                    trans.Rollback();
                    // Rollback undoes the copies and deletes made so far, then the connection is
                    // closed; status changes only for the two recognised messages.
                    DbDisConnect();
                    if (e.Message.Contains("Connection must be valid and open."))
                    {
                        status = (int)Status.DBNon;
                    }
                    else if (e.Message.Contains("doesn't exist"))
                    {
                        status = (int)Status.DBError;
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when the connection or the transaction could not be set up.
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //打刻データ期間削除
        //********************
        public void DkkPriodDelete(string stYear, string stMonth, string enYear, string enMonth)
        {
            try
            {
                DbConnect();
                //トランザクションを開始
                MySqlCommand cmd = conn.CreateCommand();
                MySqlTransaction trans = conn.BeginTransaction();

                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    // The month is zero-padded, so stMonth "4" gives "YYYY-04-01"; a non-numeric
                    // month makes int.Parse throw, which the inner handler catches and rolls back.
                    string stDate = stYear + "-" + string.Format("{0:00}", int.Parse(stMonth)) + "-01";
                    string enDate = enYear + "-" + string.Format("{0:00}", int.Parse(enMonth)) + "-01";
                    // Both parameters stay attached to cmd for every statement that follows;
                    // statements that do not use them leave them unused.
                    cmd.Parameters.AddWithValue("@stDate", stDate);
                    cmd.Parameters.AddWithValue("@enDate", enDate);

                    //勤怠テーブルバックアップ
                    cmd.CommandText = "INSERT INTO t_dakoku_bk(dakoku, USER, TYPE, attr, del_flag, create_date, update_date) ";
                    cmd.CommandText += "SELECT dakoku, USER, TYPE, attr, del_flag, create_date, update_date FROM t_dakoku ";
                    // DATE_FORMAT with a format text containing no % specifiers returns that text
                    // unchanged, so the lower test is dakoku >= @stDate. The upper bound is the
                    // day after the last day of the end month: months 4 to 6 of one year select
                    // from the 1st of month 4 up to, not including, the 1st of month 7.
                    cmd.CommandText += "WHERE dakoku >= DATE_FORMAT(dakoku, @stDate) " +
                        "AND dakoku < LAST_DAY(@enDate) + INTERVAL 1 DAY";
                    cmd.ExecuteNonQuery();
                    // Same backup marking as in DkkDelete.
                    cmd.CommandText = "UPDATE t_dakoku_bk SET delete_date = NOW() WHERE delete_date IS NULL";
                    cmd.ExecuteNonQuery();

                    //編集テーブルバックアップ
                    cmd.CommandText = "INSERT INTO t_dakokuedit_bk(dakoku, USER, TYPE, before_val, after_val, create_date) ";
                    cmd.CommandText += "SELECT dakoku, USER, TYPE, before_val, after_val, create_date FROM t_dakoku_edit ";
                    // Edits are selected by the date of the edited stamp, not by when the edit was
                    // made.
                    cmd.CommandText += "WHERE dakoku >= DATE_FORMAT(dakoku, @stDate) " +
                        "AND dakoku < LAST_DAY(@enDate) + INTERVAL 1 DAY";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "UPDATE t_dakokuedit_bk SET delete_date = NOW() WHERE delete_date IS NULL";
                    cmd.ExecuteNonQuery();

                    //打刻削除
                    cmd.CommandText = "DELETE FROM t_dakoku WHERE dakoku >= DATE_FORMAT(dakoku, @stDate) " +
                        "AND dakoku < LAST_DAY(@enDate) + INTERVAL 1 DAY";
                    // Deletes exactly the range that was just backed up.
                    cmd.ExecuteNonQuery();

                    //打刻編集削除
                    cmd.CommandText = "DELETE FROM t_dakoku_edit WHERE dakoku >= DATE_FORMAT(dakoku, @stDate) " +
                        "AND dakoku < LAST_DAY(@enDate) + INTERVAL 1 DAY";
                    cmd.ExecuteNonQuery();


                    // Committed only after the last delete; any earlier failure jumps to the
                    // rollback instead.
                    trans.Commit();

                    cmd.Dispose();
                    trans.Dispose();

                    DbDisConnect();
                    status = (int)Status.UpSuc;

                }
                catch (Exception e)
                {
                    //ロールバック
                    trans.Rollback();
                    DbDisConnect();
                    if (e.Message.Contains("Connection must be valid and open."))
                    {
                        status = (int)Status.DBNon;
                    }
                    else if (e.Message.Contains("doesn't exist"))
                    {
                        status = (int)Status.DBError;
                    }
                }
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //月別勤務検索
        //********************
        public ObservableCollection<DgDakoku> SearchMonth(string cardId, string year, string month, int simebi)
        {
            // One row per day of the period; after an exception it is returned with only the days
            // built so far.
            ObservableCollection<DgDakoku> list = new ObservableCollection<DgDakoku>();
            DgDakoku dgList;
            // selList holds raw stamps and editList holds edits; both are read in full before the
            // day loop so the connection can be closed first.
            List<SelDakoku> selList = new List<SelDakoku>();
            List<SelDakoku> editList = new List<SelDakoku>();
            SelDakoku dkkList = new SelDakoku();
            // dupList gathers runs of two or more same-type stamps on one day; dupList2 is the run
            // being built and dupDkk wraps it when it is kept.
            List<DupList> dupList = new List<DupList>();
            DupList dupDkk = new DupList();
            List<DgDupDkk> dupList2 = new List<DgDupDkk>();
            DgDupDkk dgDupDkk;
            string sqlQuery;
            string sqlQueryEd;
            MySqlCommand cmd;
            MySqlDataReader rd;

            int i = 0;

            DateTime wksDate;
            // d - 1 below is simebi again. simebi is the closing day of the period, and the value
            // 31 stands for the end of the month.
            int d = simebi + 1;

            // 20日締めの場合
            if (simebi != 31)
            {
                // For a closing day other than 31 the period starts the day after the closing day
                // of the previous month: simebi 20 with month 5 starts on the 21st of month 4.
                wksDate = new DateTime(int.Parse(year), int.Parse(month), 1).AddMonths(-1);
                // Adding min(simebi, days in the previous month) to that month's 1st clamps short
                // months: simebi 30 with a 28-day previous month lands on the 1st of the requested
                // month.
                wksDate = wksDate.AddDays(Math.Min(d - 1, DateTime.DaysInMonth(wksDate.Year, wksDate.Month)));
            }
            // 31日締め（月末締め）の場合
            else
            {
                // A closing day of 31 means the calendar month, starting on its 1st.
                wksDate = new DateTime(int.Parse(year), int.Parse(month), 1);

            }

            // Used as the loop length for month-end closing and to clamp simebi to the requested
            // month's length.
            int daysInMonth = DateTime.DaysInMonth(int.Parse(year), int.Parse(month));

            try
            {
                // The card lookup fills userId. A database error returns null, while an unknown
                // card returns the empty list with UserFal, so callers must handle both results.
                SelId(cardId);

                if (status == (int)Status.DBNon || status == (int)Status.DBError)
                {
                    return null;
                }
                else if (userId == null)
                {
                    status = (int)Status.UserFal;
                    return list;
                }

                DbConnect();

                // Stamps with del_flag = 1 are excluded; edits have no such flag and are all read.
                sqlQuery = "SELECT dakoku, type, create_date FROM t_dakoku " +
                    "WHERE NOT del_flag = 1 AND USER = @user AND dakoku BETWEEN ";
                sqlQueryEd = "SELECT dakoku, type, after_val, create_date FROM t_dakoku_edit as t1 " +
                    "WHERE USER = @user AND dakoku BETWEEN ";

                int loop;
                string fromDate;
                string toDate;

                if (simebi == 31)
                {
                    // fromDate and toDate keep the month text as passed, without padding.
                    loop = daysInMonth;
                    fromDate = year + "-" + month + "-01";
                    toDate = year + "-" + month + "-" + daysInMonth;
                    // The upper bound lies daysInMonth days past the last day, so rows after the
                    // period are read too. The day loop only uses rows whose date matches a period
                    // day, and that also lets a code-9 stamp made just after the period be filed
                    // under its last day.
                    sqlQuery += "@from AND @to + INTERVAL " + daysInMonth + " DAY ";
                    sqlQueryEd += "@from AND @to + INTERVAL " + daysInMonth + " DAY ";
                }
                else
                {
                    // Period length in days with both ends counted: from the 21st of a 30-day
                    // month 4 to the 20th of month 5 is 29 days apart, plus 1 gives 30 rows.
                    loop = (new DateTime(int.Parse(year), int.Parse(month), Math.Min(simebi, daysInMonth)) - wksDate).Days + 1;
                    // Start date written as zero-padded yyyy-MM-dd.
                    fromDate = wksDate.Year + "-" + string.Format("{0:00}", wksDate.Month) + "-" + string.Format("{0:00}", wksDate.Day);
                    // The end is the closing day clamped to the requested month's length, e.g.
                    // simebi 30 in a 28-day month gives day 28.
                    toDate = year + "-" + month + "-" + string.Format("{0:00}", Math.Min(simebi, daysInMonth));
                    sqlQuery += "@from AND @to + INTERVAL " + loop + " DAY ";
                    sqlQueryEd += "@from AND @to + INTERVAL " + loop + " DAY ";
                }

                // Ordering by day and then type keeps each day's stamps of one code next to each
                // other, which the repeat detection in the day loop compares row by row.
                sqlQuery += "ORDER BY DATE_FORMAT(dakoku,'%Y-%m-%d'),TYPE ASC";
                // Edits arrive by timestamp and type, not by create_date; the newest edit is
                // chosen below by comparing create_date values.
                sqlQueryEd += "ORDER BY dakoku, type ASC";


                cmd = new MySqlCommand(sqlQuery, conn);
                cmd.Parameters.AddWithValue("@user", userId);
                cmd.Parameters.AddWithValue("@from", fromDate);
                cmd.Parameters.AddWithValue("@to", toDate);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        // Code-9 stamps are filed under the previous day, so one taken in the
                        // early hours of the 6th counts for the 5th.
                        if (rd.GetInt16(1) == DBControler.C_TETUYA)
                        {
                            dkkList.Date = rd.GetDateTime(0).AddDays(-1).ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            dkkList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        }
                        // Only hours and minutes are kept, so two stamps within the same minute
                        // show the same text.
                        dkkList.Str = rd.GetDateTime(0).ToString("HH:mm");
                        dkkList.Type = rd.GetInt16(1);
                        dkkList.CreateDate = rd.GetDateTime(2);
                        selList.Add(dkkList);
                        // A new object for each row, because the list stores references and the
                        // next row must not overwrite this one.
                        dkkList = new SelDakoku();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();

                dkkList = new SelDakoku();

                cmd = new MySqlCommand(sqlQueryEd, conn);
                cmd.Parameters.AddWithValue("@user", userId);
                cmd.Parameters.AddWithValue("@from", fromDate);
                cmd.Parameters.AddWithValue("@to", toDate);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        // Edits keep their own date; no one-day shift is applied to code-9 edits.
                        dkkList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        // after_val is kept as text; the day loop reads it as a time for codes 1
                        // to 9, as "1" or "0" for codes 10 and 11, and as free text for code 12.
                        dkkList.Str = rd.GetString(2);
                        dkkList.Type = rd.GetInt16(1);
                        dkkList.CreateDate = rd.GetDateTime(3);
                        editList.Add(dkkList);
                        dkkList = new SelDakoku();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();

                // All data is in memory from here, so the per-day merge runs with the connection
                // already closed.
                DbDisConnect();

                int num = 0;
                // cnt counts repeats of the current type within a day; frstFlg marks that the
                // first matched stamp of the day has not been seen yet.
                int cnt = 1;
                bool frstFlg = true;
                while (i < loop)             // 検索結果をDataGridにセット
                {
                    dgList = new DgDakoku();
                    // The "(ddd)" suffix is the abbreviated weekday name of the current culture,
                    // so this text differs between locales.
                    dgList.DakokuDate = wksDate.ToString("yyyy/MM/dd") + wksDate.ToString("(ddd)");
                    dgList.DateShort = wksDate.ToString("MM/dd") + wksDate.ToString("(ddd)");
                    
                    num = 0;

                    // Every stamp of the whole period is scanned again for each day, so the work
                    // grows with days times stamps.
                    foreach (SelDakoku dkk in selList)
                    {

                        string result = ""; // 時刻文字列を格納する
                        dgDupDkk = new DgDupDkk();

                        //日付が一致しているものだけ取得
                        if (dkk.Date.Equals(wksDate.ToString("yyyy/MM/dd")))
                        {
                            result = dkk.Str;

                            // num is 0 at the start of each day, so the first matched stamp seeds
                            // the current type.
                            if (frstFlg && num == 0)
                            {
                                num = dkk.Type;
                                frstFlg = false;
                            }

                            // A stamp continues the current run when its type equals the current
                            // one and its date equals the date of the last entry added to
                            // dupList2.
                            if (
                                // 打刻種類が同じで
                                num == dkk.Type
                                // グループに1件以上入っている
                                && dupList2.Count != 0
                                // 同じ日付！
                                && dkk.Date.Equals(dupList2[dupList2.Count - 1].DakokuDay)
                                )
                            {
                                cnt = cnt + 1;
                            }
                            else
                            {
                                num = dkk.Type;    // 打刻条件(打刻の種類)
                                // cnt starts at 1 and is only raised or reset to 1, so this test
                                // holds at every type change.
                                if (cnt > 0)        // 重複打刻指定
                                {
                                    cnt = 1;
                                    // A run of two or more entries is kept in dupList, a shorter
                                    // one is discarded; either way a new run starts with this
                                    // stamp.
                                    if (dupList2.Count >= 2)
                                    {
                                        dupDkk.ls = dupList2;
                                        dupList.Add(dupDkk);
                                        dupList2 = new List<DgDupDkk>();
                                        dupDkk = new DupList();
                                    }
                                    else
                                    {
                                        dupList2 = new List<DgDupDkk>(); ;
                                        dupDkk = new DupList();
                                    }
                                }
                            }

                            // Starts from the stamp's own creation time, so only an edit created
                            // later than the stamp can replace its value.
                            DateTime creDate = dkk.CreateDate;
                            foreach (SelDakoku edt in editList)
                            {
                                // Edits match by date and type. The strict comparison keeps the
                                // newest: with a stamp created at 09:00 and edits created at 10:00
                                // and 11:00, the 11:00 edit's value wins in whatever order they
                                // arrive.
                                if (edt.Date.Equals(dkk.Date)
                                    && dkk.Type == edt.Type
                                    && creDate < edt.CreateDate)
                                {
                                    result = edt.Str; // 編集を反映
                                    num = edt.Type;
                                    creDate = edt.CreateDate;
                                }
                            }
                            // num always equals dkk.Type here, since every branch above either
                            // finds them equal or sets num to it.
                            switch (num)
                            {
                                case DBControler.C_SYUSSYA: // 打刻条件(出社)
                                    // A second stamp of one type on one day with a different time
                                    // replaces the value with "※"; an identical time keeps it.
                                    // Once "※" is set it stays, because the marker never equals a
                                    // time.
                                    if (dgList.SyussyaTime != null && !dgList.SyussyaTime.Equals(result))
                                    {
                                        // The run entry is filled the same way in both branches;
                                        // only the value written to the grid differs.
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.SyussyaTime = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.SyussyaTime = result;
                                    }
                                    break;
                                case DBControler.C_TAISYA: // 打刻条件(退社)
                                    if (dgList.TaisyaTime != null && !dgList.TaisyaTime.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TaisyaTime = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TaisyaTime = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU: // 打刻条件(外出)
                                    if (dgList.Gaisyutu1Time != null && !dgList.Gaisyutu1Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu1Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu1Time = result;
                                    }
                                    break;
                                case DBControler.C_MODORI: // 打刻条件(戻り)
                                    if (dgList.Modori1Time != null && !dgList.Modori1Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori1Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori1Time = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU2: // 打刻条件(外出2)
                                    if (dgList.Gaisyutu2Time != null && !dgList.Gaisyutu2Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu2Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu2Time = result;
                                    }
                                    break;
                                case DBControler.C_MODORI2: // 打刻条件(戻り2)
                                    if (dgList.Modori2Time != null && !dgList.Modori2Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori2Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori2Time = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU3: // 打刻条件(外出3)
                                    if (dgList.Gaisyutu3Time != null && !dgList.Gaisyutu3Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu3Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu3Time = result;
                                    }
                                    break;
                                case DBControler.C_MODORI3: // 打刻条件(戻り3)
                                    if (dgList.Modori3Time != null && !dgList.Modori3Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori3Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori3Time = result;
                                    }
                                    break;
                                case DBControler.C_TETUYA: // 打刻条件(徹夜)
                                    if (dgList.TetuyaTime != null && !dgList.TetuyaTime.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TetuyaTime = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TetuyaTime = result;
                                    }
                                    break;
                                case DBControler.C_TYOKKOU: // 直行
                                    // Any non-empty value sets the flag; a stamp's value is its
                                    // HH:mm text, so only an edit with empty text leaves the flag
                                    // unset.
                                    if (result.Length != 0)
                                    {
                                        dgList.TyokkouFlg = "*";
                                    }
                                    break;
                                case DBControler.C_TYOKKI: // 直帰
                                    if (result.Length != 0)
                                    {
                                        dgList.TyokkiFlg = "*";
                                    }
                                    break;
                                case DBControler.C_BIKOU: // 備考
                                    if (result.Length != 0)
                                    {
                                        // A code-12 stamp sets Bikou to an empty string, not to
                                        // text; the text itself comes only from edits in the next
                                        // pass.
                                        dgList.Bikou = "";
                                    }
                                    break;
                            }
                            // Every matched stamp, carrying its newest edit's value, joins the
                            // current run.
                            dupList2.Add(dgDupDkk);
                            
                        }
                    }
                    // Second pass: applies this day's edits to fields that the stamps left empty
                    // or marked "※", so an edit can supply a value on a day with no stamp of that
                    // type.
                    DateTime creDate2 = DateTime.MinValue;
                    int num2 = 0;
                    foreach (SelDakoku edt in editList)
                    {
                        if (edt.Date.Equals(wksDate.ToString("yyyy/MM/dd")))
                        {
                            string result = ""; // 時刻文字列を格納する
                            result = edt.Str;
                            num = edt.Type;
                            // creDate2 holds the create_date of the last applied edit only while
                            // edits of one type follow one another; a change of type resets it.
                            if(num2 != num)
                            {
                                creDate2 = DateTime.MinValue;
                            }
                            switch (num)
                            {
                                case DBControler.C_SYUSSYA: // 打刻条件(出社)
                                    // The edit is applied when the field is empty, when it holds
                                    // "※", or when it is at least as new as the previously applied
                                    // edit of the same run. A field filled by a stamp is left
                                    // alone by the first such edit, because the first pass already
                                    // put newer edits into it.
                                    if (dgList.SyussyaTime == null || dgList.SyussyaTime.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.SyussyaTime = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TAISYA: // 打刻条件(退社)
                                    if (dgList.TaisyaTime == null || dgList.TaisyaTime.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.TaisyaTime = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU: // 打刻条件(外出)
                                    if (dgList.Gaisyutu1Time == null || dgList.Gaisyutu1Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Gaisyutu1Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_MODORI: // 打刻条件(戻り)
                                    if (dgList.Modori1Time == null || dgList.Modori1Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Modori1Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU2: // 打刻条件(外出2)
                                    if (dgList.Gaisyutu2Time == null || dgList.Gaisyutu2Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Gaisyutu2Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_MODORI2: // 打刻条件(戻り2)
                                    if (dgList.Modori2Time == null || dgList.Modori2Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Modori2Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU3: // 打刻条件(外出3)
                                    if (dgList.Gaisyutu3Time == null || dgList.Gaisyutu3Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Gaisyutu3Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_MODORI3: // 打刻条件(戻り3)
                                    if (dgList.Modori3Time == null || dgList.Modori3Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Modori3Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TETUYA: // 打刻条件(徹夜)
                                    if (dgList.TetuyaTime == null || dgList.TetuyaTime.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.TetuyaTime = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TYOKKOU: // 直行
                                    if (dgList.TyokkouFlg == null
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        // Flag edits carry "1" to set and "0" to clear; any other
                                        // text leaves the flag as it was but still advances
                                        // creDate2.
                                        if (result == "1") // 直行
                                        {
                                            dgList.TyokkouFlg = "*"; // 編集を反映
                                        }
                                        else if (result == "0") // 直行解除
                                        {
                                            dgList.TyokkouFlg = ""; // 編集を反映
                                        }
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TYOKKI: // 直帰
                                    if (dgList.TyokkiFlg == null
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        if (result == "1") // 直帰
                                        {
                                            dgList.TyokkiFlg = "*"; // 編集を反映
                                        }
                                        else if (result == "0") // 直帰解除
                                        {
                                            dgList.TyokkiFlg = ""; // 編集を反映
                                        }
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_BIKOU: // 備考
                                    if (dgList.Bikou == null
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        // Bikou takes the edit text as it is.
                                        dgList.Bikou = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // An edit for another date also breaks the run, so the next matching
                            // edit counts as the first of its type.
                            creDate2 = DateTime.MinValue;
                        }
                    }
                    list.Add(dgList);
                    // Reset so the next day seeds its own current type.
                    frstFlg = true;
                    wksDate = wksDate.AddDays(1);
                    i++;
                }

                // SelSuc is set only when the whole period was merged without an exception.
                status = (int)Status.SelSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            // After an exception the rows built so far are returned together with the error
            // status.
            return list;
        }

        //********************
        //二重打刻取得
        //********************
        public ObservableCollection<DgDupDkk> SelectDupList(string cardId, string year, string month, int simebi, string day)
        {
            // Returns the stamp entries of the one period day whose DakokuDate text equals day,
            // using the same period window and raw stamp read as SearchMonth but no edits.
            ObservableCollection<DgDupDkk> list = new ObservableCollection<DgDupDkk>();
            DgDupDkk dgList = new DgDupDkk();
            DgDakoku dgDkk = new DgDakoku();
            List<SelDakoku> selList = new List<SelDakoku>();
            SelDakoku dkkList = new SelDakoku();
            string sqlQuery;
            MySqlCommand cmd;
            MySqlDataReader rd;

            int i = 0;

            DateTime wksDate;
            int d = simebi + 1;

            // 20日締めの場合
            if (simebi != 31)
            {
                wksDate = new DateTime(int.Parse(year), int.Parse(month), 1).AddMonths(-1);
                wksDate = wksDate.AddDays(Math.Min(d - 1, DateTime.DaysInMonth(wksDate.Year, wksDate.Month)));
            }
            // 31日締め（月末締め）の場合
            else
            {
                wksDate = new DateTime(int.Parse(year), int.Parse(month), 1);
            }

            int daysInMonth = DateTime.DaysInMonth(int.Parse(year), int.Parse(month));

            try
            {
                SelId(cardId);

                if (status == (int)Status.DBNon || status == (int)Status.DBError)
                {
                    return null;
                }
                else if (userId == null)
                {
                    status = (int)Status.UserFal;
                    return list;
                }

                DbConnect();

                // Same stamp query as SearchMonth; edits are not read, so the entries show raw
                // stamp times.
                sqlQuery = "SELECT dakoku, type, create_date FROM t_dakoku " +
                    "WHERE NOT del_flag = 1 AND USER = @user AND dakoku BETWEEN ";

                int loop;
                string fromDate;
                string toDate;

                if (simebi == 31)
                {
                    loop = daysInMonth;
                    fromDate = year + "-" + month + "-01";
                    toDate = year + "-" + month + "-" + daysInMonth;
                    sqlQuery += "@from AND @to + INTERVAL " + daysInMonth + " DAY ";
                }
                else
                {
                    loop = (new DateTime(int.Parse(year), int.Parse(month), Math.Min(simebi, daysInMonth)) - wksDate).Days + 1;
                    fromDate = wksDate.Year + "-" + string.Format("{0:00}", wksDate.Month) + "-" + string.Format("{0:00}", wksDate.Day);
                    toDate = year + "-" + month + "-" + string.Format("{0:00}", Math.Min(simebi, daysInMonth));
                    sqlQuery += "@from AND @to + INTERVAL " + loop + " DAY ";
                }

                sqlQuery += "ORDER BY DATE_FORMAT(dakoku,'%Y-%m-%d'),TYPE ASC";

                cmd = new MySqlCommand(sqlQuery, conn);
                cmd.Parameters.AddWithValue("@user", userId);
                cmd.Parameters.AddWithValue("@from", fromDate);
                cmd.Parameters.AddWithValue("@to", toDate);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        if (rd.GetInt16(1) == DBControler.C_TETUYA)
                        {
                            dkkList.Date = rd.GetDateTime(0).AddDays(-1).ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            dkkList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        }
                        dkkList.Str = rd.GetDateTime(0).ToString("HH:mm");
                        dkkList.Type = rd.GetInt16(1);
                        dkkList.CreateDate = rd.GetDateTime(2);
                        selList.Add(dkkList);
                        dkkList = new SelDakoku();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();

                int num = 0;
                // Unlike SearchMonth, cnt starts at 0 here, so nothing stops the scan until a
                // repeat has been seen.
                int cnt = 0;
                bool frstFlg = true;
                while (i < loop)             // 検索結果をDataGridにセット
                {
                    // Once a day has produced entries the day loop ends; DakokuDate differs for
                    // every day, so only one day can match.
                    if(list.Count != 0)
                    {
                        break;
                    }
                    dgDkk = new DgDakoku();
                    dgDkk.DakokuDate = wksDate.ToString("yyyy/MM/dd") + wksDate.ToString("(ddd)");
                    dgDkk.DateShort = wksDate.ToString("MM/dd") + wksDate.ToString("(ddd)");

                    num = 0;

                    foreach (SelDakoku dkk in selList)
                    {

                        string result = ""; // 時刻文字列を格納する
                        // The match below requires day to equal DakokuDate exactly, including the
                        // culture-dependent "(ddd)" suffix; stamps of every other day are skipped.
                        dgList = new DgDupDkk();

                        //日付が一致しているものだけ取得
                        if (day.Equals(dgDkk.DakokuDate) && dkk.Date.Equals(wksDate.ToString("yyyy/MM/dd")))
                        {
                            result = dkk.Str;

                            if (frstFlg && num == 0)
                            {
                                num = dkk.Type;
                                frstFlg = false;
                            }
                            
                            // Counts a repeat when the type equals the current one and the last
                            // list entry has the same date.
                            if (
                                // 打刻種類が同じで
                                num == dkk.Type
                                // グループに1件以上入っている
                                && list.Count != 0
                                // 同じ日付！
                                && dkk.Date.Equals(list[list.Count - 1].DakokuDay)
                                )
                            {
                                cnt = cnt + 1;
                            }
                            else
                            {
                                num = dkk.Type;    // 打刻条件(打刻の種類)
                                if (cnt > 0)        // 重複打刻指定
                                {
                                    cnt = 1;
                                    // At a type change after a repeat the stamp scan stops once
                                    // two or more entries are collected, so the list holds the
                                    // day's entries up to and including its first repeated run.
                                    if (list.Count >= 2)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        list.Add(dgList);
                                    }
                                }
                            }

                            switch (num)
                            {
                                case DBControler.C_SYUSSYA: // 打刻条件(出社)
                                    // dgDkk keeps only the first time of each type; every stamp,
                                    // first or repeated, is still copied into dgList with its
                                    // date, type and time.
                                    if (dgDkk.SyussyaTime == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.SyussyaTime = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_TAISYA: // 打刻条件(退社)
                                    if (dgDkk.TaisyaTime == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.TaisyaTime = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU: // 打刻条件(外出)
                                    if (dgDkk.Gaisyutu1Time == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.Gaisyutu1Time = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_MODORI: // 打刻条件(戻り)
                                    if (dgDkk.Modori1Time == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.Modori1Time = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU2: // 打刻条件(外出2)
                                    if (dgDkk.Gaisyutu2Time == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.Gaisyutu2Time = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_MODORI2: // 打刻条件(戻り2)
                                    if (dgDkk.Modori2Time == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.Modori2Time = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU3: // 打刻条件(外出3)
                                    if (dgDkk.Gaisyutu3Time == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.Gaisyutu3Time = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_MODORI3: // 打刻条件(戻り3)
                                    if (dgDkk.Modori3Time == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.Modori3Time = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                                case DBControler.C_TETUYA: // 打刻条件(徹夜)
                                    if (dgDkk.TetuyaTime == null)
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                        dgDkk.TetuyaTime = result;
                                    }
                                    else
                                    {
                                        dgList.DakokuDay = dkk.Date;
                                        dgList.DakokuType = dkk.Type;
                                        dgList.DakokuTime = result;
                                    }
                                    break;
                            }
                            // Each matching stamp is appended, so a day without repeats yields all
                            // of its stamps.
                            list.Add(dgList);

                        }
                    }
                    frstFlg = true;
                    wksDate = wksDate.AddDays(1);
                    i++;

                }
                // Success is reported as UpSuc here rather than SelSuc.
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            return list;
        }

        //********************
        //打刻編集(単日)
        //********************
        public void EditTimeInsert(string id, string cardId, string date, int type, string before, string after)
        {
            // Resolves the card to userId; the call sits outside the try, but SelId handles its
            // own exceptions.
            SelId(cardId);
            // A database failure in the lookup returns at once with the status SelId set.
            if (status == (int)Status.DBNon || status == (int)Status.DBError)
            {
                return;
            }

            try
            {
                DbConnect();

                string sql = "INSERT INTO t_dakoku_edit (`dakoku`, `edit_userID`, `user`, `type`, `before_val`, `after_val`, `create_date`) ";
                // type is concatenated while the other values are parameters. create_date is
                // NOW(), the value SearchMonth and SearchAggMonth compare to pick the newest edit.
                sql += "VALUES (@dakoku, @editUser, @user, " + type + ", @before, @after, NOW())";

                MySqlCommand cmd = new MySqlCommand(sql, conn);
                // date is the text of the stamp date and time being edited; the views read its
                // date part to place the edit on a day.
                cmd.Parameters.AddWithValue("@dakoku", date);
                cmd.Parameters.AddWithValue("@editUser", id);
                cmd.Parameters.AddWithValue("@user", userId);
                cmd.Parameters.AddWithValue("@before", before);
                cmd.Parameters.AddWithValue("@after", after);
                cmd.ExecuteNonQuery();

                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //打刻編集(一括)
        //********************
        public void EditDayInsert(string id, string cardId, List<DayDkk> dkList)
        {
            SelId(cardId);
            if (status == (int)Status.DBNon || status == (int)Status.DBError)
            {
                return;
            }

            try
            {
                DbConnect();

                string sql = "INSERT INTO t_dakoku_edit (`dakoku`, `edit_userID`, `user`, `type`, `before_val`, `after_val`, `create_date`) VALUES ";
                // One VALUES tuple per item with indexed parameter names; for two items the text
                // ends with "(@dakoku0, ..., NOW()), (@dakoku1, ..., NOW())", a comma following
                // every tuple but the last.
                for (int i = 0; i < dkList.Count; i++)
                {
                    if (i == dkList.Count - 1)
                    {
                        sql += "(@dakoku" + i + ", @editUser, @user, " + dkList[i].type + ", @before" + i + ", @after" + i + ", NOW())";
                    }
                    else
                    {
                        sql += "(@dakoku" + i + ", @editUser, @user, " + dkList[i].type + ", @before" + i + ", @after" + i + ", NOW()), ";
                    }
                }

                // All rows go in one statement, and NOW() gives the statement's start time, so
                // every edit in the batch gets the same create_date.
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@editUser", id);
                cmd.Parameters.AddWithValue("@user", userId);
                for (int i = 0; i < dkList.Count; i++)
                {
                    // DateTime.ToString() without a format uses the current culture's date and
                    // time pattern, which the server has to parse.
                    cmd.Parameters.AddWithValue("@dakoku" + i, dkList[i].date.ToString());
                    cmd.Parameters.AddWithValue("@before" + i, dkList[i].beforeStr);
                    cmd.Parameters.AddWithValue("@after" + i, dkList[i].afterStr);
                }
                // An empty dkList leaves "VALUES " with no tuples, and the server rejects the
                // statement.
                cmd.ExecuteNonQuery();

                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;

            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //集計月別勤務検索
        //********************
        public ObservableCollection<DgAgg> SearchAggMonth(string cardId, string year, string month, int simebi)
        {
            // Same period build and merge as SearchMonth, with a weekday digit per row and the
            // SetAggTimes figures added at the end of each day.
            ObservableCollection<DgAgg> list = new ObservableCollection<DgAgg>();
            DgAgg dgList;
            List<SelDakoku> selList = new List<SelDakoku>();
            List<SelDakoku> editList = new List<SelDakoku>();
            SelDakoku dkkList = new SelDakoku();
            List<DupList> dupList = new List<DupList>();
            DupList dupDkk = new DupList();
            List<DgDupDkk> dupList2 = new List<DgDupDkk>();
            DgDupDkk dgDupDkk;
            string sqlQuery;
            string sqlQueryEd;
            MySqlCommand cmd;
            MySqlDataReader rd;

            int i = 0;

            DateTime wksDate;

            int d = simebi + 1;

            // 20日締めの場合
            if (simebi != 31)
            {
                wksDate = new DateTime(int.Parse(year), int.Parse(month), 1).AddMonths(-1);
                wksDate = wksDate.AddDays(Math.Min(d - 1, DateTime.DaysInMonth(wksDate.Year, wksDate.Month)));
            }
            // 31日締め（月末締め）の場合
            else
            {
                wksDate = new DateTime(int.Parse(year), int.Parse(month), 1);
            }

            int daysInMonth = DateTime.DaysInMonth(int.Parse(year), int.Parse(month));

            try
            {
                // Same card lookup and early returns as SearchMonth.
                SelId(cardId);

                if (status == (int)Status.DBNon || status == (int)Status.DBError)
                {
                    return null;
                }
                else if (userId == null)
                {
                    status = (int)Status.UserFal;
                    return list;
                }

                DbConnect();

                sqlQuery = "SELECT dakoku, type, create_date FROM t_dakoku " +
                    "WHERE NOT del_flag = 1 AND USER = @user AND dakoku BETWEEN ";
                sqlQueryEd = "SELECT dakoku, type, after_val, create_date FROM t_dakoku_edit as t1 " +
                    "WHERE USER = @user AND dakoku BETWEEN ";

                int loop;
                string fromDate;
                string toDate;

                // The window and its widened upper bound are computed exactly as in SearchMonth;
                // changing one without the other would make the two views disagree.
                if (simebi == 31)
                {
                    loop = daysInMonth;
                    fromDate = year + "-" + month + "-01";
                    toDate = year + "-" + month + "-" + daysInMonth;
                    sqlQuery += "@from AND @to + INTERVAL " + daysInMonth + " DAY ";
                    sqlQueryEd += "@from AND @to + INTERVAL " + daysInMonth + " DAY ";
                }
                else
                {
                    loop = (new DateTime(int.Parse(year), int.Parse(month), Math.Min(simebi, daysInMonth)) - wksDate).Days + 1;
                    fromDate = wksDate.Year + "-" + string.Format("{0:00}", wksDate.Month) + "-" + string.Format("{0:00}", wksDate.Day);
                    toDate = year + "-" + month + "-" + string.Format("{0:00}", Math.Min(simebi, daysInMonth));
                    sqlQuery += "@from AND @to + INTERVAL " + loop + " DAY ";
                    sqlQueryEd += "@from AND @to + INTERVAL " + loop + " DAY ";
                }

                sqlQuery += "ORDER BY DATE_FORMAT(dakoku,'%Y-%m-%d'),TYPE ASC";
                sqlQueryEd += "ORDER BY dakoku, type ASC";

                cmd = new MySqlCommand(sqlQuery, conn);
                cmd.Parameters.AddWithValue("@user", userId);
                cmd.Parameters.AddWithValue("@from", fromDate);
                cmd.Parameters.AddWithValue("@to", toDate);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {

                        if (rd.GetInt16(1) == DBControler.C_TETUYA)
                        {
                            dkkList.Date = rd.GetDateTime(0).AddDays(-1).ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            dkkList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        }
                        dkkList.Str = rd.GetDateTime(0).ToString("HH:mm");
                        dkkList.Type = rd.GetInt16(1);
                        dkkList.CreateDate = rd.GetDateTime(2);
                        selList.Add(dkkList);
                        dkkList = new SelDakoku();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();

                dkkList = new SelDakoku();

                cmd = new MySqlCommand(sqlQueryEd, conn);
                cmd.Parameters.AddWithValue("@user", userId);
                cmd.Parameters.AddWithValue("@from", fromDate);
                cmd.Parameters.AddWithValue("@to", toDate);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        dkkList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        dkkList.Str = rd.GetString(2);
                        dkkList.Type = rd.GetInt16(1);
                        dkkList.CreateDate = rd.GetDateTime(3);
                        editList.Add(dkkList);
                        dkkList = new SelDakoku();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();

                // After this close, EmployeeOneSelect and SelAggAllSetting each open their own
                // connection and overwrite status. aggSet is null when no active setting has the
                // user's group name or a lookup fails, and rows then keep only the stamp columns.
                DbDisConnect();

                // 利用者の集計設定（無ければ null）
                AggSetList aggSet = SelAggAllSetting(EmployeeOneSelect(usercode, user).AggGrp);

                int num = 0;
                int cnt = 1;
                bool frstFlg = true;
                while (i < loop)             // 検索結果をDataGridにセット
                {
                    dgList = new DgAgg();
                    dgList.DakokuDate = wksDate.ToString("yyyy/MM/dd") + wksDate.ToString("(ddd)");
                    dgList.DateShort = wksDate.ToString("MM/dd") + wksDate.ToString("(ddd)");
                    // Weekday used to choose the digit for DakokuWkd.
                    DayOfWeek week = wksDate.DayOfWeek;
                    // A Monday gives "1", later searched for inside the setting's WorkDay text.
                    dgList.DakokuWkd = this.Weekd[(int)week];
                    num = 0;

                    foreach (SelDakoku dkk in selList)
                    {

                        string result = ""; // 時刻文字列を格納する
                        dgDupDkk = new DgDupDkk();

                        //日付が一致しているものだけ取得
                        if (dkk.Date.Equals(wksDate.ToString("yyyy/MM/dd")))
                        {
                            result = dkk.Str;

                            if (frstFlg && num == 0)
                            {
                                num = dkk.Type;
                                frstFlg = false;
                            }

                            if (
                                // 打刻種類が同じで
                                num == dkk.Type
                                // グループに1件以上入っている
                                && dupList2.Count != 0
                                // 同じ日付！
                                && dkk.Date.Equals(dupList2[dupList2.Count - 1].DakokuDay)
                                )
                            {
                                cnt = cnt + 1;
                            }
                            else
                            {
                                num = dkk.Type;    // 打刻条件(打刻の種類)
                                if (cnt > 0)        // 重複打刻指定
                                {
                                    cnt = 1;
                                    if (dupList2.Count >= 2)
                                    {
                                        dupDkk.ls = dupList2;
                                        dupList.Add(dupDkk);
                                        dupList2 = new List<DgDupDkk>();
                                        dupDkk = new DupList();
                                    }
                                    else
                                    {
                                        dupList2 = new List<DgDupDkk>(); ;
                                        dupDkk = new DupList();
                                    }
                                }
                            }

                            // Same newest-edit overlay as SearchMonth; num already equals the
                            // type, so it is left as it is.
                            DateTime creDate = dkk.CreateDate;
                            foreach (SelDakoku edt in editList)
                            {
                                if (edt.Date.Equals(dkk.Date)
                                    && dkk.Type == edt.Type
                                    && creDate < edt.CreateDate)
                                {
                                    result = edt.Str; // 編集を反映
                                    creDate = edt.CreateDate;
                                }
                            }
                            switch (num)
                            {
                                case DBControler.C_SYUSSYA: // 打刻条件(出社)
                                    // Conflicting stamps give "※", which ToMinutes cannot parse,
                                    // so such a day gets no aggregation figures unless an edit
                                    // replaces the marker in the second pass.
                                    if (dgList.SyussyaTime != null && !dgList.SyussyaTime.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.SyussyaTime = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.SyussyaTime = result;
                                    }
                                    break;
                                case DBControler.C_TAISYA: // 打刻条件(退社)
                                    if (dgList.TaisyaTime != null && !dgList.TaisyaTime.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TaisyaTime = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TaisyaTime = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU: // 打刻条件(外出)
                                    if (dgList.Gaisyutu1Time != null && !dgList.Gaisyutu1Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu1Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu1Time = result;
                                    }
                                    break;
                                case DBControler.C_MODORI: // 打刻条件(戻り)
                                    if (dgList.Modori1Time != null && !dgList.Modori1Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori1Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori1Time = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU2: // 打刻条件(外出2)
                                    if (dgList.Gaisyutu2Time != null && !dgList.Gaisyutu2Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu2Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu2Time = result;
                                    }
                                    break;
                                case DBControler.C_MODORI2: // 打刻条件(戻り2)
                                    if (dgList.Modori2Time != null && !dgList.Modori2Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori2Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori2Time = result;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU3: // 打刻条件(外出3)
                                    if (dgList.Gaisyutu3Time != null && !dgList.Gaisyutu3Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu3Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Gaisyutu3Time = result;
                                    }
                                    break;
                                case DBControler.C_MODORI3: // 打刻条件(戻り3)
                                    if (dgList.Modori3Time != null && !dgList.Modori3Time.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori3Time = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.Modori3Time = result;
                                    }
                                    break;
                                case DBControler.C_TETUYA: // 打刻条件(徹夜)
                                    if (dgList.TetuyaTime != null && !dgList.TetuyaTime.Equals(result))
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TetuyaTime = "※";
                                    }
                                    else
                                    {
                                        dgDupDkk.DakokuDay = dkk.Date;
                                        dgDupDkk.DakokuType = dkk.Type;
                                        dgDupDkk.DakokuTime = result;
                                        dgList.TetuyaTime = result;
                                    }
                                    break;
                                case DBControler.C_TYOKKOU: // 直行
                                    if (result.Length != 0)
                                    {
                                        dgList.TyokkouFlg = "*";
                                    }
                                    break;
                                case DBControler.C_TYOKKI: // 直帰
                                    if (result.Length != 0)
                                    {
                                        dgList.TyokkiFlg = "*";
                                    }
                                    break;
                                case DBControler.C_BIKOU: // 備考
                                    if (result.Length != 0)
                                    {
                                        dgList.Bikou = "";
                                    }
                                    break;
                            }
                            dupList2.Add(dgDupDkk);

                        }
                    }
                    // Applies this day's edits exactly as in SearchMonth, so the aggregation below
                    // works on edited times.
                    DateTime creDate2 = DateTime.MinValue;
                    int num2 = 0;
                    foreach (SelDakoku edt in editList)
                    {
                        if (edt.Date.Equals(wksDate.ToString("yyyy/MM/dd")))
                        {
                            string result = ""; // 時刻文字列を格納する
                            result = edt.Str;
                            num = edt.Type;
                            if(num2 != num)
                            {
                                creDate2 = DateTime.MinValue;
                            }
                            switch (num)
                            {
                                case DBControler.C_SYUSSYA: // 打刻条件(出社)
                                    if (dgList.SyussyaTime == null || dgList.SyussyaTime.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.SyussyaTime = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TAISYA: // 打刻条件(退社)
                                    if (dgList.TaisyaTime == null || dgList.TaisyaTime.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.TaisyaTime = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU: // 打刻条件(外出)
                                    if (dgList.Gaisyutu1Time == null || dgList.Gaisyutu1Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Gaisyutu1Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_MODORI: // 打刻条件(戻り)
                                    if (dgList.Modori1Time == null || dgList.Modori1Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Modori1Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU2: // 打刻条件(外出2)
                                    if (dgList.Gaisyutu2Time == null || dgList.Gaisyutu2Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Gaisyutu2Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_MODORI2: // 打刻条件(戻り2)
                                    if (dgList.Modori2Time == null || dgList.Modori2Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Modori2Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_GAISYUTU3: // 打刻条件(外出3)
                                    if (dgList.Gaisyutu3Time == null || dgList.Gaisyutu3Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Gaisyutu3Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_MODORI3: // 打刻条件(戻り3)
                                    if (dgList.Modori3Time == null || dgList.Modori3Time.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Modori3Time = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TETUYA: // 打刻条件(徹夜)
                                    if (dgList.TetuyaTime == null || dgList.TetuyaTime.Equals("※")
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.TetuyaTime = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TYOKKOU: // 直行
                                    if (dgList.TyokkouFlg == null
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        if (result == "1") // 直行
                                        {
                                            dgList.TyokkouFlg = "*"; // 編集を反映
                                        }
                                        else if (result == "0") // 直行解除
                                        {
                                            dgList.TyokkouFlg = ""; // 編集を反映
                                        }
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_TYOKKI: // 直帰
                                    if (dgList.TyokkiFlg == null
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        if (result == "1") // 直帰
                                        {
                                            dgList.TyokkiFlg = "*"; // 編集を反映
                                        }
                                        else if (result == "0") // 直帰解除
                                        {
                                            dgList.TyokkiFlg = ""; // 編集を反映
                                        }
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                                case DBControler.C_BIKOU: // 備考
                                    if (dgList.Bikou == null
                                        || (creDate2 != DateTime.MinValue && edt.CreateDate >= creDate2))
                                    {
                                        dgList.Bikou = result; // 編集を反映
                                        creDate2 = edt.CreateDate;
                                        num2 = num;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            creDate2 = DateTime.MinValue;
                        }
                    }
                    // Runs after both passes so the figures use the final times; it leaves the row
                    // unchanged when aggSet is null or either end time is missing.
                    SetAggTimes(dgList, aggSet);
                    list.Add(dgList);
                    frstFlg = true;
                    wksDate = wksDate.AddDays(1);
                    i++;
                }

                // Overwrites the status left by the nested setting lookups.
                status = (int)Status.SelSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            return list;
        }

        //********************
        //集計時間を設定から算出（出社・退社のそろった日だけ）
        //********************
        private static void SetAggTimes(DgAgg row, AggSetList set)
        {
            // Both ends become minutes since midnight, or null when empty, "※" or not in H:mm
            // form.
            int? syussya = ToMinutes(row.SyussyaTime);
            int? taisya = ToMinutes(row.TaisyaTime);
            // Without a setting, a start or an end, none of the computed columns are set and they
            // stay null.
            if (set == null || syussya == null || taisya == null)
            {
                return;
            }

            // 退社が出社より前なら日付をまたいでいる
            int st = syussya.Value;
            // An end earlier than the start is taken as the next day: start 22:00 (1320) and end
            // 06:00 (360) give ed 1800.
            int ed = taisya.Value < st ? taisya.Value + 1440 : taisya.Value;
            int step;
            // StepTime is the rounding unit in minutes; a non-number, 0 or a negative value leaves
            // both times unrounded.
            if (int.TryParse(set.StepTime, out step) && step > 0)
            {
                // Start rounds up and end rounds down to the step: with step 15, 08:50 (530)
                // becomes 540 (09:00) and 18:10 (1090) becomes 1080 (18:00).
                st = (st + step - 1) / step * step; // 切り上げ
                ed = ed / step * step;              // 切り捨て
            }
            // Dividing by 60 and taking the remainder by 24 wraps times past midnight for display,
            // so 1800 shows as 06:00.
            row.SyussyaStepTime = string.Format("{0:00}:{1:00}", st / 60 % 24, st % 60);
            row.TaisyaStepTime = string.Format("{0:00}:{1:00}", ed / 60 % 24, ed % 60);

            int gaisyutu = 0;
            // Three go and back pairs in the order the grid columns pair them.
            string[,] outs = { { row.Gaisyutu1Time, row.Modori1Time }, { row.Gaisyutu2Time, row.Modori2Time }, { row.Gaisyutu3Time, row.Modori3Time } };
            for (int n = 0; n < 3; n++)
            {
                int? go = ToMinutes(outs[n, 0]);
                int? back = ToMinutes(outs[n, 1]);
                if (go != null && back != null)
                {
                    // A return earlier than its going out is taken as crossing midnight: 23:30 out
                    // and 00:15 back give (15 - 1410 + 1440) % 1440 = 45. A pair missing either
                    // end adds nothing, and outings are not clipped to the work span.
                    gaisyutu += (back.Value - go.Value + 1440) % 1440;
                }
            }

            // Six break windows, each given as three day-shifted copies so that they also meet a
            // span that runs past midnight.
            var breaks = new List<List<int[]>> { Spans(set.LunchSt, set.LunchEd), Spans(set.EveSt, set.EveEd), Spans(set.MidSt, set.MidEd),
                Spans(set.Any1St, set.Any1Ed), Spans(set.Any2St, set.Any2Ed), Spans(set.Any3St, set.Any3Ed) };
            // Total break minutes inside the rounded span: a 12:00–13:00 lunch against 09:00–18:00
            // overlaps by 60.
            int kyukei = breaks.Sum(br => Overlap(st, ed, br));
            // Worked minutes never go below 0: a 540-minute span minus 60 of break and 0 of
            // outings gives 480, shown as 8:00.
            int kinmu = Math.Max(0, ed - st - kyukei - gaisyutu);

            // ToHourMinute turns 0 or less into null, so a day without outings shows an empty
            // cell.
            row.GaisyutuSumTime = ToHourMinute(gaisyutu);
            row.KyukeiTime = ToHourMinute(kyukei);
            row.KinmuTime = ToHourMinute(kinmu);

            // The day is a working day when the setting's WorkDay text contains the row's weekday
            // digit; WorkDay "12345" would cover Monday to Friday.
            if (row.DakokuWkd != null && set.WorkDay != null && set.WorkDay.Contains(row.DakokuWkd))
            {
                int? workSt = ToMinutes(set.WorkHourSt);
                int? workEd = ToMinutes(set.WorkHourEd);
                if (workSt != null)
                {
                    // Lateness uses the rounded start: a rounded 09:15 against a 09:00 start gives
                    // 0:15, and arriving on time or early gives null.
                    row.TikokuTime = ToHourMinute(st - workSt.Value);
                }
                if (workEd != null)
                {
                    // A scheduled end earlier than the scheduled start is moved to the next day,
                    // matching how the actual end is treated above.
                    int end = workSt != null && workEd.Value < workSt.Value ? workEd.Value + 1440 : workEd.Value;
                    // Early leave is the scheduled end minus the rounded end, null when that is
                    // zero or negative.
                    row.SotaiTime = ToHourMinute(end - ed);
                }
                // Minutes worked inside the EveWork window and inside the MidWork window, with
                // break minutes inside those windows removed.
                row.ZangyoTime = ToHourMinute(Worked(st, ed, Spans(set.EveWorkSt, set.EveWorkEd), breaks));
                row.SinZanTime = ToHourMinute(Worked(st, ed, Spans(set.MidWorkSt, set.MidWorkEd), breaks));
            }
            else
            {
                // On a day outside WorkDay all worked time counts as KyusyutuTime, and lateness,
                // early leave and the window figures stay null.
                row.KyusyutuTime = row.KinmuTime;
            }
        }

        // 時間帯の中で働いた分（休憩は除く）
        private static int Worked(int st, int ed, List<int[]> window, List<List<int[]>> breaks)
        {
            // Adds up worked minutes over every day-shifted copy of the window.
            int worked = 0;
            foreach (int[] w in window)
            {
                // Each copy is clipped to the worked span: window 18:00–22:00 against span
                // 09:00–20:30 gives 1080 to 1230.
                int from = Math.Max(st, w[0]);
                int to = Math.Min(ed, w[1]);
                if (from < to)
                {
                    // Break minutes inside the clipped part are removed: 150 minutes minus a
                    // 30-minute break starting at 18:00 leaves 120.
                    worked += to - from - breaks.Sum(br => Overlap(from, to, br));
                }
            }
            return worked;
        }

        // 時間帯を前日・当日・翌日の区間（分）に。終わりが始まりより前なら日付をまたぐ。空なら区間なし
        private static List<int[]> Spans(string from, string to)
        {
            // An empty list adds 0 wherever it is used, which is how an unset window is ignored.
            var spans = new List<int[]>();
            int? st = ToMinutes(from);
            int? ed = ToMinutes(to);
            // Both ends must parse; otherwise the window yields no spans.
            if (st != null && ed != null)
            {
                for (int day = -1440; day <= 1440; day += 1440)
                {
                    // Copies at -1440, 0 and +1440 minutes: 22:00–05:00 becomes 1320–1740 plus
                    // -120–300 and 2760–3180, so spans before and after midnight are both covered.
                    spans.Add(new[] { st.Value + day, (ed.Value < st.Value ? ed.Value + 1440 : ed.Value) + day });
                }
            }
            return spans;
        }

        // st～ed と区間の重なる分
        private static int Overlap(int st, int ed, List<int[]> spans)
        {
            // Sums the clipped length of each span; spans lying outside st to ed contribute 0
            // through Math.Max.
            return spans.Sum(sp => Math.Max(0, Math.Min(ed, sp[1]) - Math.Max(st, sp[0])));
        }

        // "HH:mm" を分に（空・※は null）
        private static int? ToMinutes(string time)
        {
            DateTime t;
            // Exact "H:mm" with the invariant culture accepts "9:05" and "09:05"; null, "", "※"
            // and text with seconds fail and give null.
            if (DateTime.TryParseExact(time, "H:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out t))
            {
                // Minutes of the parsed time of day, e.g. "18:10" gives 1090.
                return (int)t.TimeOfDay.TotalMinutes;
            }
            return null;
        }

        // 分を "H:mm" に（0 以下は空）
        private static string ToHourMinute(int minutes)
        {
            // Hours are not wrapped at 24, so 1500 minutes give "25:00"; 0 and below give null so
            // the grid cell stays empty.
            return minutes > 0 ? string.Format("{0}:{1:00}", minutes / 60, minutes % 60) : null;
        }

        //********************
        //管理者ログイン者取得
        //********************
        public ObservableCollection<DgAdminList> AdminSelect()
        {
            ObservableCollection<DgAdminList> list = new ObservableCollection<DgAdminList>();
            DgAdminList wksList = new DgAdminList();
            List<SelAdmin> selList = new List<SelAdmin>();
            SelAdmin selAdmin = new SelAdmin();

            try
            {
                DbConnect();

                // Only administrators whose del_f is not '1'; just the id column is copied into
                // the result.
                MySqlCommand cmd = new MySqlCommand("SELECT id, pw from t_admin WHERE NOT del_f = '1'", conn);
                MySqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        selAdmin.Id = rd.GetString(0);
                        selList.Add(selAdmin);
                        selAdmin = new SelAdmin();
                    }
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();

                // Builds the grid rows from the read ids after the connection is closed.
                for (int i = 0; selList.Count > i; i++)
                {
                    wksList = new DgAdminList();
                    wksList.Id = selList[i].Id;
                    list.Add(wksList);
                }
                status = (int)Status.SelSuc;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            return list;
        }

        //********************
        //管理者登録
        //********************
        public void AdminInsert(string id, string pass)
        {
            try
            {
                DbConnect();
                // Counts only active rows with this id, so an id whose row was soft-deleted can be
                // registered again.
                string sql = "Select count(id) From t_admin Where id = @id And del_f = 0";
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@id", id);

                // COUNT returns a 64-bit integer, hence the cast to long; any match refuses the
                // insert with UpFal.
                if ((long)cmd.ExecuteScalar() != 0)
                {
                    cmd.Dispose();
                    DbDisConnect();
                    status = (int)Status.UpFal;
                    return;
                }

                sql = "Insert into t_admin (`id`, `pw`, `del_f`, `create_date`, `update_date`) ";
                // pw is stored as the text passed in, with del_f '0' so the row is active at once.
                sql += "VALUES (@id, @pw, '0', NOW(), NOW())";
                cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@pw", pass);

                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //管理者更新
        //********************
        public void AdminUpdate(string id, string pass)
        {

            try
            {
                DbConnect();
                // Matches by id regardless of del_f, so a soft-deleted administrator's row is
                // updated too.
                MySqlCommand cmd = new MySqlCommand
                    ("UPDATE t_admin SET pw = @pw, UPDATE_date = NOW() where id = @id", conn);
                cmd.Parameters.AddWithValue("@pw", pass);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //管理者削除
        //********************
        public void AdminDelete(string id)
        {
            try
            {
                DbConnect();
                // Soft delete: the row stays, but del_f 1 hides it from AdminSelect and IsAdmin.
                MySqlCommand cmd = new MySqlCommand
                    ("UPDATE t_admin SET del_f = 1, UPDATE_date = NOW() where id = @id", conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //社員取得
        //********************
        public ObservableCollection<DgEmpList> EmployeeSelect()
        {
            ObservableCollection<DgEmpList> list = new ObservableCollection<DgEmpList>();
            DgEmpList wksList = new DgEmpList();
            List<SelEmp> selList = new List<SelEmp>();
            SelEmp selEmp = new SelEmp();

            try
            {
                DbConnect();

                // The left join keeps users without a matching group; their group name is NULL and
                // becomes "" below.
                MySqlCommand cmd = new MySqlCommand("SELECT U.code, U.name, U.iccard, A.name FROM t_user AS U " +
                    "left outer JOIN t_aggsetting AS A " +
                    "on U.agg_group = A.sn " +
                    "WHERE not U.del_f = '1' ORDER BY U.sn ASC", conn);
                MySqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        selEmp.Code = rd.GetString(0);
                        selEmp.Name = rd.GetString(1);
                        selEmp.Card = rd.GetString(2);
                        // GetString cannot read NULL, so the value is compared with DBNull first.
                        if (rd.GetValue(3) != System.DBNull.Value)
                        {
                            selEmp.AggName = rd.GetString(3);
                        }
                        else
                        {
                            selEmp.AggName = "";
                        }
                        selList.Add(selEmp);
                        selEmp = new SelEmp();
                    }
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();

                for (int i = 0; selList.Count > i; i++)
                {
                    wksList = new DgEmpList();
                    wksList.IsChecked = false;
                    wksList.EmpCode = selList[i].Code;
                    wksList.EmpName = selList[i].Name;
                    wksList.EmpCard = selList[i].Card;
                    wksList.EmpAggName = selList[i].AggName;
                    list.Add(wksList);
                }
                status = (int)Status.SelSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
                else
                {
                    // This handler also maps any other error to Other.
                    status = (int)Status.Other;
                }
            }
            return list;
        }

        //********************
        //1社員取得全項目
        //********************
        public SelEmpList EmployeeOneSelect(string code, string name)
        {
            SelEmpList list = new SelEmpList();

            try
            {
                DbConnect();

                // Matches code and name together among active users; the group name comes from the
                // joined setting.
                string sql = "SELECT U.code, U.name, U.mail, U.password, U.iccard, U.agg_group, A.name FROM t_user AS U LEFT JOIN t_aggsetting AS A ON A.sn = U.agg_group ";
                sql += "WHERE not U.del_f = '1' And U.code = @code And U.name = @name";

                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@code", code);
                cmd.Parameters.AddWithValue("@name", name);
                MySqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        // Only the first row is used; with none, the returned object keeps its
                        // default fields while status still becomes SelSuc.
                        list.Code = rd.GetString(0);
                        list.Name = rd.GetString(1);
                        if (rd.GetValue(2) != System.DBNull.Value)
                        {
                            list.Mail = rd.GetString(2);
                        }
                        else
                        {
                            list.Mail = "";
                        }
                        if (rd.GetValue(3) != System.DBNull.Value)
                        {
                            list.Pass = rd.GetString(3);
                        }
                        else
                        {
                            list.Pass = "";
                        }
                        list.Card = rd.GetString(4);
                        // agg_group is read as a 16-bit integer.
                        list.AggNum = rd.GetInt16(5);
                        if (rd.GetValue(6) != System.DBNull.Value)
                        {
                            // AggGrp holds the setting's name, which SearchAggMonth passes on to
                            // SelAggAllSetting.
                            list.AggGrp = rd.GetString(6);
                        }
                        else
                        {
                            list.AggGrp = "";
                        }
                        break;
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.SelSuc;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            return list;
        }

        //********************
        //利用者で検索
        //********************
        public ObservableCollection<DgEmpList> UserEmployeeSelect(string code, string name)
        {
            ObservableCollection<DgEmpList> list = new ObservableCollection<DgEmpList>();
            DgEmpList wksList = new DgEmpList();
            List<SelEmp> selList = new List<SelEmp>();
            SelEmp selEmp = new SelEmp();

            try
            {
                DbConnect();

                string sql = "SELECT CODE,NAME,iccard FROM t_user WHERE NOT del_f = '1' ";
                // Filters are added only for non-empty inputs; with both empty neither a filter
                // nor an ORDER BY is appended and every active user is returned. LIKE with % on
                // both sides matches anywhere, so code "12" also matches "0123".
                if (code.Length != 0 && name.Length != 0)
                {
                    sql += "AND t_user.code LIKE @code AND t_user.name LIKE @name ORDER BY t_user.sn ASC";
                }
                else if (code.Length == 0 && name.Length != 0)
                {
                    sql += "AND t_user.name LIKE @name ORDER BY t_user.sn ASC";
                }
                else if (code.Length != 0 && name.Length == 0)
                {
                    sql += "AND t_user.code LIKE @code ORDER BY t_user.sn ASC";
                }
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                // Both parameters are always added; a statement that does not reference one leaves
                // it unused.
                cmd.Parameters.AddWithValue("@code", "%" + code + "%");
                cmd.Parameters.AddWithValue("@name", "%" + name + "%");
                MySqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        selEmp.Code = rd.GetString(0);
                        selEmp.Name = rd.GetString(1);
                        selEmp.Card = rd.GetString(2);
                        selList.Add(selEmp);
                        selEmp = new SelEmp();
                    }
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();

                for (int i = 0; selList.Count > i; i++)
                {
                    wksList = new DgEmpList();
                    wksList.IsChecked = false;
                    wksList.EmpCode = selList[i].Code;
                    wksList.EmpName = selList[i].Name;
                    wksList.EmpCard = selList[i].Card;
                    list.Add(wksList);
                }
                status = (int)Status.SelSuc;
            }


            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            return list;
        }

        //********************
        //利用者登録
        //********************
        public void EmployeeInsert(string code, string name, string mail, string cardId, int aggnum, string pass)
        {
            try
            {
                DbConnect();

                string sql;
                MySqlCommand cmd;

                // A blank mail, after Trim, takes no part in the duplicate test, so several users
                // may have an empty mail.
                if (mail.Trim().Length == 0)
                {
                    sql = "Select count(*) From t_user Where (  code = @code Or iccard = @card) And del_f = 0";
                    cmd = new MySqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@code", code);
                    cmd.Parameters.AddWithValue("@card", cardId);

                    // Any active user with the same code or card blocks the insert with UpFal.
                    if ((long)cmd.ExecuteScalar() != 0)
                    {
                        cmd.Dispose();
                        DbDisConnect();
                        status = (int)Status.UpFal;
                        return;
                    }
                }
                else
                {
                    sql = "Select count(*) From t_user Where (  code = @code Or mail = @mail Or iccard = @card) And del_f = 0";
                    cmd = new MySqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@code", code);
                    cmd.Parameters.AddWithValue("@mail", mail);
                    cmd.Parameters.AddWithValue("@card", cardId);
                    // Here the same mail also blocks the insert.
                    if ((long)cmd.ExecuteScalar() != 0)
                    {
                        cmd.Dispose();
                        DbDisConnect();
                        status = (int)Status.UpFal;
                        return;
                    }
                }

                sql = "Insert into t_user (`code`, `name`, `mail`, `password`, `iccard`, `agg_group`, `del_f`, `create_date`, `update_date`) ";
                // aggnum is concatenated as the group number; mail is stored as passed, without
                // trimming.
                sql += "VALUES (@code, @name, @mail, @pass, @card, " + aggnum + ", '0', NOW(), NOW())";
                cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@code", code);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.Parameters.AddWithValue("@mail", mail);
                cmd.Parameters.AddWithValue("@pass", pass);
                cmd.Parameters.AddWithValue("@card", cardId);

                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //利用者更新
        //********************
        public void EmployeeUpdate(string code, string name, string mail, string cardId, int aggnum, string pass)
        {

            try
            {
                DbConnect();
                MySqlCommand cmd;

                if (mail.Trim().Length == 0)
                {
                    // The user's own row is excluded by code, so keeping the same card is not
                    // counted as a clash.
                    cmd = new MySqlCommand("Select count(*) From t_user Where (iccard = @card) And del_f = 0 And not code = @code", conn);
                    cmd.Parameters.AddWithValue("@card", cardId);
                    cmd.Parameters.AddWithValue("@code", code);
                    if ((long)cmd.ExecuteScalar() != 0)
                    {
                        cmd.Dispose();
                        DbDisConnect();
                        status = (int)Status.UpFal;
                        return;
                    }
                }
                else
                {
                    cmd = new MySqlCommand("Select count(*) From t_user Where ( mail = @mail Or iccard = @card) And del_f = 0 And not code = @code", conn);
                    cmd.Parameters.AddWithValue("@mail", mail);
                    cmd.Parameters.AddWithValue("@card", cardId);
                    cmd.Parameters.AddWithValue("@code", code);
                    if ((long)cmd.ExecuteScalar() != 0)
                    {
                        cmd.Dispose();
                        DbDisConnect();
                        status = (int)Status.UpFal;
                        return;
                    }
                }


                // Every field is overwritten, matched by code: the name can change, while the code
                // stays the key.
                cmd = new MySqlCommand
                    ("UPDATE t_user SET NAME =  @name, mail = @mail, password = @pass, iccard = @card, agg_group = " + aggnum + ", UPDATE_date = NOW() where CODE = @code", conn);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.Parameters.AddWithValue("@mail", mail);
                cmd.Parameters.AddWithValue("@pass", pass);
                cmd.Parameters.AddWithValue("@card", cardId);
                cmd.Parameters.AddWithValue("@code", code);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //利用者削除
        //********************
        public void EmployeeDelete(string code, string name)
        {

            try
            {
                DbConnect();
                // The soft delete needs code and name to match; card lookups then no longer find
                // the user.
                MySqlCommand cmd = new MySqlCommand
                    ("UPDATE t_user SET del_f = 1, UPDATE_date = NOW() where CODE = @code AND NAME = @name", conn);
                cmd.Parameters.AddWithValue("@code", code);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //ログ検索
        //********************
        public ObservableCollection<DgLog> SearchLog(string year, string month, string empid)
        {
            ObservableCollection<DgLog> list = new ObservableCollection<DgLog>();
            DgLog wksList = new DgLog();
            try
            {
                DbConnect();
                string sqlQuery;
                string sqlQueryEd;

                // With empid the code test sits inside the LEFT JOIN, so other users' rows get
                // NULL user columns; 'not U.del_f = 1' is then NULL for them and the WHERE drops
                // them, leaving only that user's rows.
                if (empid.Length != 0)
                {
                    sqlQuery = "SELECT DISTINCT D.dakoku, U.name, T.name, D.create_date FROM t_dakoku AS D LEFT JOIN t_user AS U ON D.user = U.sn AND U.code = @empid LEFT JOIN m_type AS T ON D.type = T.disp WHERE not U.del_f = 1 ";
                    sqlQueryEd = "SELECT DISTINCT D.dakoku, U.name, T.Name, D.before_val, D.after_val, D.create_date, D.edit_userID FROM t_dakoku_edit AS D LEFT JOIN t_user AS U ON D.user = U.sn AND U.code = @empid LEFT JOIN m_type AS T ON D.type = T.disp WHERE not U.del_f = 1 ";
                }
                else
                {
                    sqlQuery = "SELECT DISTINCT D.dakoku, U.name, T.name, D.create_date FROM t_dakoku AS D LEFT JOIN t_user AS U ON D.user = U.sn LEFT JOIN m_type AS T ON D.type = T.disp WHERE not U.del_f = 1 ";
                    sqlQueryEd = "SELECT DISTINCT D.dakoku, U.name, T.Name, D.before_val, D.after_val, D.create_date, D.edit_userID FROM t_dakoku_edit AS D LEFT JOIN t_user AS U ON D.user = U.sn LEFT JOIN m_type AS T ON D.type = T.disp WHERE not U.del_f = 1 ";
                }

                // First day of the month. The DATE_FORMAT bound returns this text unchanged, and
                // LAST_DAY plus one day gives the 1st of the next month.
                string monthStart = year + "-" + string.Format("{0:00}", int.Parse(month)) + "-01";
                sqlQuery += "And D.dakoku >= DATE_FORMAT(D.dakoku, @monthStart) AND D.dakoku < LAST_DAY(@monthStart) + INTERVAL 1 DAY ORDER BY D.create_date ASC";
                sqlQueryEd += "And D.dakoku >= DATE_FORMAT(D.dakoku, @monthStart) AND D.dakoku < LAST_DAY(@monthStart) + INTERVAL 1 DAY ORDER BY D.create_date ASC";

                // Stamps are read first and edits second, so the list shows all stamps before all
                // edits, each group ordered by create_date.
                MySqlCommand cmd = new MySqlCommand(sqlQuery, conn);
                cmd.Parameters.AddWithValue("@empid", empid);
                cmd.Parameters.AddWithValue("@monthStart", monthStart);
                MySqlDataReader rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        // Processing time in the current culture's default format.
                        wksList.CreateDate = rd.GetDateTime(3).ToString();
                        wksList.User = rd.GetString(1);
                        wksList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        // Type name from m_type, joined on its disp column.
                        wksList.Sbt = rd.GetString(2);
                        wksList.Dakoku = rd.GetDateTime(0).ToString("HH:mm");
                        // Stamp rows have no edit data, so "-" fills those columns.
                        wksList.BeforeEdit = "-";
                        wksList.AfterEdit = "-";
                        wksList.EditUser = "-";
                        list.Add(wksList);
                        wksList = new DgLog();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();

                cmd = new MySqlCommand(sqlQueryEd, conn);
                cmd.Parameters.AddWithValue("@empid", empid);
                cmd.Parameters.AddWithValue("@monthStart", monthStart);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        wksList.CreateDate = rd.GetDateTime(5).ToString();
                        wksList.User = rd.GetString(1);
                        wksList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        wksList.Sbt = rd.GetString(2);
                        // Edit rows have no stamp time; before, after and editor go through
                        // GetValue, so a NULL becomes "".
                        wksList.Dakoku = "-";
                        wksList.BeforeEdit = rd.GetValue(3).ToString();
                        wksList.AfterEdit = rd.GetValue(4).ToString();
                        wksList.EditUser = rd.GetValue(6).ToString();
                        list.Add(wksList);
                        wksList = new DgLog();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.SelSuc;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            return list;
        }

        //********************
        //締日別ログ検索
        //********************
        public ObservableCollection<DgLog> SearchSimebiLog(string year, string month, string empid, int simebi)
        {
            ObservableCollection<DgLog> list = new ObservableCollection<DgLog>();
            DgLog wksList = new DgLog();
            try
            {
                string sqlQuery;
                string sqlQueryEd;

                MySqlCommand cmd;
                MySqlDataReader rd;

                DateTime wksDate;

                int d = simebi + 1;

                // 20日締めの場合
                if (simebi != 31)
                {
                    // Same period start as SearchMonth.
                    wksDate = new DateTime(int.Parse(year), int.Parse(month), 1).AddMonths(-1);
                    wksDate = wksDate.AddDays(Math.Min(d - 1, DateTime.DaysInMonth(wksDate.Year, wksDate.Month)));
                }
                // 31日締め（月末締め）の場合
                else
                {
                    wksDate = new DateTime(int.Parse(year), int.Parse(month), 1);
                }

                int daysInMonth = DateTime.DaysInMonth(int.Parse(year), int.Parse(month));

                DbConnect();
                if (empid.Length != 0)
                {
                    sqlQuery = "SELECT DISTINCT D.dakoku, U.name, T.name, D.create_date " +
                        "FROM t_dakoku AS D LEFT JOIN t_user AS U ON D.user = U.sn AND U.code = @empid " +
                        "LEFT JOIN m_type AS T ON D.type = T.disp " +
                        "WHERE not U.del_f = 1 AND D.dakoku BETWEEN ";
                    sqlQueryEd = "SELECT DISTINCT D.dakoku, U.name, T.Name, D.before_val, D.after_val, D.create_date, D.edit_userID " +
                        "FROM t_dakoku_edit AS D LEFT JOIN t_user AS U ON D.user = U.sn AND U.code = @empid " +
                        "LEFT JOIN m_type AS T ON D.type = T.disp " +
                        "WHERE not U.del_f = 1 AND D.dakoku BETWEEN ";
                }
                else
                {
                    sqlQuery = "SELECT DISTINCT D.dakoku, U.name, T.name, D.create_date " +
                        "FROM t_dakoku AS D LEFT JOIN t_user AS U ON D.user = U.sn " +
                        "LEFT JOIN m_type AS T ON D.type = T.disp " +
                        "WHERE not U.del_f = 1 AND D.dakoku BETWEEN ";
                    sqlQueryEd = "SELECT DISTINCT D.dakoku, U.name, T.Name, D.before_val, D.after_val, D.create_date, D.edit_userID " +
                        "FROM t_dakoku_edit AS D LEFT JOIN t_user AS U ON D.user = U.sn " +
                        "LEFT JOIN m_type AS T ON D.type = T.disp " +
                        "WHERE not U.del_f = 1 AND D.dakoku BETWEEN ";
                }

                int loop;
                string fromDate;
                string toDate;

                if (simebi == 31)
                {
                    loop = daysInMonth;
                    fromDate = year + "-" + month + "-01";
                    toDate = year + "-" + month + "-" + daysInMonth;
                    // The widened upper bound reads past the period; rows after the closing day
                    // are skipped in the loops below.
                    sqlQuery += "@from AND @to + INTERVAL " + daysInMonth + " DAY ";
                    sqlQueryEd += "@from AND @to + INTERVAL " + daysInMonth + " DAY ";
                }
                else
                {
                    loop = (new DateTime(int.Parse(year), int.Parse(month), Math.Min(simebi, daysInMonth)) - wksDate).Days + 1;
                    fromDate = wksDate.Year + "-" + string.Format("{0:00}", wksDate.Month) + "-" + string.Format("{0:00}", wksDate.Day);
                    toDate = year + "-" + month + "-" + string.Format("{0:00}", Math.Min(simebi, daysInMonth));
                    sqlQuery += "@from AND @to + INTERVAL " + loop + " DAY ";
                    sqlQueryEd += "@from AND @to + INTERVAL " + loop + " DAY ";
                }

                sqlQuery += "ORDER BY DATE_FORMAT(dakoku,'%Y-%m-%d'),TYPE ASC";
                // Both queries sort by day and then type, not by create_date as SearchLog does.
                sqlQueryEd += "ORDER BY DATE_FORMAT(dakoku,'%Y-%m-%d'),TYPE ASC";

                cmd = new MySqlCommand(sqlQuery, conn);
                cmd.Parameters.AddWithValue("@empid", empid);
                cmd.Parameters.AddWithValue("@from", fromDate);
                cmd.Parameters.AddWithValue("@to", toDate);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        wksList.CreateDate = rd.GetDateTime(3).ToString();
                        wksList.User = rd.GetString(1);
                        // Keeps only rows dated up to the closing day of the requested month, its
                        // last day when simebi is 31; later rows are skipped and the object is
                        // replaced. No one-day shift for code 9 is applied here.
                        if (rd.GetDateTime(0).Date <= new DateTime(int.Parse(year), int.Parse(month), Math.Min(simebi, daysInMonth)))
                        {
                            wksList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                            wksList.Dakoku = rd.GetDateTime(0).ToString("HH:mm");
                        }
                        else
                        {
                            wksList = new DgLog();
                            continue;
                        }

                        wksList.Sbt = rd.GetString(2);
                        wksList.BeforeEdit = "-";
                        wksList.AfterEdit = "-";
                        wksList.EditUser = "-";
                        list.Add(wksList);
                        wksList = new DgLog();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();

                cmd = new MySqlCommand(sqlQueryEd, conn);
                cmd.Parameters.AddWithValue("@empid", empid);
                cmd.Parameters.AddWithValue("@from", fromDate);
                cmd.Parameters.AddWithValue("@to", toDate);
                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        wksList.CreateDate = rd.GetDateTime(5).ToString();
                        wksList.User = rd.GetString(1);
                        // Same closing-day cut as for stamps.
                        if (rd.GetDateTime(0).Date <= new DateTime(int.Parse(year), int.Parse(month), Math.Min(simebi, daysInMonth)))
                        {
                            wksList.Date = rd.GetDateTime(0).ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            wksList = new DgLog();
                            continue;
                        }

                        wksList.Sbt = rd.GetString(2);
                        wksList.Dakoku = "-";
                        wksList.BeforeEdit = rd.GetValue(3).ToString();
                        wksList.AfterEdit = rd.GetValue(4).ToString();
                        wksList.EditUser = rd.GetValue(6).ToString();
                        list.Add(wksList);
                        wksList = new DgLog();
                    }
                }
                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.SelSuc;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
            return list;
        }

        //********************
        //通常集計設定参照
        //********************
        public List<SetComList> SelComAllSetting()
        {
            List<SetComList> list = new List<SetComList>();
            SetComList selList = new SetComList();

            try
            {
                DbConnect();

                MySqlCommand cmd;
                // Reads every name and value pair in sn order.
                cmd = new MySqlCommand("SELECT name, value FROM t_setting ORDER BY sn ASC", conn);
                MySqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        selList.Name = rd.GetString(0);
                        selList.Value = rd.GetString(1);
                        list.Add(selList);
                        selList = new SetComList();
                    }
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();

                // An empty table is reported as DBError while the empty list is still returned;
                // only an exception returns null.
                if (list.Count == 0)
                {
                    status = (int)Status.DBError;
                }
                else
                {
                    status = (int)Status.SelSuc;
                }
                return list;
            }



            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }

                return null;
            }
        }

        //********************
        //通常集計設定変更
        //********************
        public void UpdateComSetting(string property, string wherePro)
        {

            try
            {
                DbConnect();
                // property is inserted as the body of a CASE expression, i.e. WHEN ... THEN ...
                // branches, and wherePro as the IN list of names; both are used verbatim, so the
                // caller must supply valid SQL with quoted values. A listed name without a
                // matching branch receives NULL, since the CASE has no ELSE.
                MySqlCommand cmd = new MySqlCommand("UPDATE t_setting SET value= CASE " + property + " END WHERE NAME IN(" + wherePro + ")", conn);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //給与集計設定一覧取得
        //********************
        public List<AggGrList> SelAggGrList()
        {
            List<AggGrList> list = new List<AggGrList>();
            AggGrList selList = new AggGrList();

            try
            {
                DbConnect();

                // Groups whose del_f is '0'; sn is the number stored in t_user.agg_group.
                MySqlCommand cmd = new MySqlCommand("SELECT sn, name FROM t_aggsetting where del_f = '0'", conn);
                MySqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        // GroupNum is read as a 16-bit value.
                        selList.GroupNum = rd.GetInt16(0);
                        selList.GroupName = rd.GetString(1);
                        list.Add(selList);
                        selList = new AggGrList();
                    }
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.SelSuc;
                return list;
            }



            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }

                return null;
            }
        }

        //********************
        //給与集計最新設定取得
        //********************
        public AggSetList SelAggAllSetting(string serName)
        {
            AggSetList selList = new AggSetList();

            try
            {
                DbConnect();

                // SELECT * is read by position below, so the mapping depends on the table's column
                // order; position 0 is not read.
                MySqlCommand cmd = new MySqlCommand("SELECT * FROM t_aggsetting Where Name = @name and not del_f = 1", conn);
                cmd.Parameters.AddWithValue("@name", serName);
                MySqlDataReader rd = cmd.ExecuteReader();

                if (rd.HasRows)
                {
                    // With several active rows of one name, the values of the last row read
                    // remain.
                    while (rd.Read())
                    {
                        // Every column from 1 to 24 goes through GetString, so a NULL in any of
                        // them throws and the method returns null from its handler.
                        selList.Name = rd.GetString(1);
                        selList.WorkHourSt = rd.GetString(2);
                        selList.WorkHourEd = rd.GetString(3);
                        selList.StepTime = rd.GetString(4);
                        selList.WorkDay = rd.GetString(5);
                        selList.LunchSt = rd.GetString(6);
                        selList.LunchEd = rd.GetString(7);
                        selList.EveSt = rd.GetString(8);
                        selList.EveEd = rd.GetString(9);
                        // Positions 10 and 11 hold the Mid break and 18 to 21 the EveWork and
                        // MidWork windows, an order that differs from the class declaration.
                        selList.MidSt = rd.GetString(10);
                        selList.MidEd = rd.GetString(11);
                        selList.Any1St = rd.GetString(12);
                        selList.Any1Ed = rd.GetString(13);
                        selList.Any2St = rd.GetString(14);
                        selList.Any2Ed = rd.GetString(15);
                        selList.Any3St = rd.GetString(16);
                        selList.Any3Ed = rd.GetString(17);
                        selList.EveWorkSt = rd.GetString(18);
                        selList.EveWorkEd = rd.GetString(19);
                        selList.MidWorkSt = rd.GetString(20);
                        selList.MidWorkEd = rd.GetString(21);
                        selList.AnyWorkFlg = rd.GetString(22);
                        selList.AnyWorkSt = rd.GetString(23);
                        selList.AnyWorkEd = rd.GetString(24);
                    }
                }
                else
                {
                    // No active row gives null, which makes SetAggTimes skip the day.
                    selList = null;
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.SelSuc;
                return selList;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }

                return null;
            }
        }

        //********************
        //給与集計設定登録
        //********************
        public void InsertAggSetting(string gname, string col, string val)
        {
            try
            {
                DbConnect();

                // An active setting with the same name refuses the insert with UpFal.
                string sql = "Select count(name) From t_aggsetting Where name = @name And del_f = 0";
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@name", gname);
                if ((long)cmd.ExecuteScalar() != 0)
                {
                    DbDisConnect();
                    status = (int)Status.UpFal;
                    return;
                }

                // col is a column list and val the matching values list, both inserted verbatim;
                // create_date is appended to each.
                cmd = new MySqlCommand("INSERT INTO t_aggsetting (" + col + ",`create_date`) VALUES (" + val + ", NOW())", conn);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //給与集計設定更新
        //********************
        public void UpdateAggSetting(string name, string val)
        {
            try
            {
                DbConnect();

                // val is the SET list of col = value pairs, inserted verbatim; the name filter has
                // no del_f test, so soft-deleted rows of that name are updated as well.
                MySqlCommand cmd = new MySqlCommand("UPDATE t_aggsetting SET " + val + ", update_date = Now() where name = @name", conn);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //給与集計設定削除
        //********************
        public void DeleteAggSetting(string name)
        {
            try
            {
                DbConnect();

                // The soft delete comes first because the next statement finds the group through
                // del_f = '1'.
                MySqlCommand cmd = new MySqlCommand("UPDATE t_aggsetting SET del_f = '1', update_date = Now() where name = @name", conn);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                // DbDisConnect disposed the connection, so a new one is opened for the second
                // statement.
                DbConnect();

                // Users whose agg_group points at a deleted setting of this name are reset to
                // agg_group 0.
                cmd = new MySqlCommand("UPDATE t_user AS U, t_aggsetting AS A SET U.agg_group = 0 WHERE U.agg_group = A.sn AND A.name = @name and A.del_f = '1'", conn);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                DbDisConnect();
                status = (int)Status.UpSuc;
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //利用者ID取得
        //********************
        public void SelId(string cardId)
        {
            try
            {
                // Cleared first, so a card without an active user leaves userId null; usercode and
                // user keep their previous values in that case.
                userId = null;
                DbConnect();
                // Active users only, matched by card.
                MySqlCommand cmd = new MySqlCommand("SELECT sn, code, name FROM t_user WHERE iccard = @card and Not del_f = 1", conn);
                cmd.Parameters.AddWithValue("@card", cardId);
                // SingleRow limits the reader to one row; if several active users share a card,
                // the first one returned is used.
                MySqlDataReader rd = cmd.ExecuteReader(CommandBehavior.SingleRow);

                if (rd.HasRows)
                {
                    while (rd.Read())
                    {
                        // sn is kept as text; callers pass it back as the @user parameter.
                        userId = rd.GetString(0);
                        usercode = rd.GetString(1);
                        user = rd.GetString(2);
                        break;
                    }
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();
                // SelSuc is set whether or not a user was found; callers test userId for that.
                status = (int)Status.SelSuc;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
                else
                {
                    // Any other exception clears all three user fields.
                    userId = null;
                    usercode = null;
                    user = null;
                }
            }
        }

        //********************
        //管理者判定
        //********************
        public void IsAdmin(string id, string pass)
        {
            try
            {
                DbConnect();
                // Looks for an active row whose id and pw both equal the given text.
                MySqlCommand cmd = new MySqlCommand("SELECT * FROM t_admin WHERE del_f = '0' AND id = @id AND pw = @pw LIMIT 1", conn);
                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@pw", pass);
                MySqlDataReader rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    status = (int)Status.SelSuc;
                }
                else
                {
                    // 97 is not a Status member; callers compare status with this number directly.
                    status = 97;
                }

                rd.Close();
                rd.Dispose();
                cmd.Dispose();
                DbDisConnect();
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
            }
        }

        //********************
        //打刻種類取得
        //********************
        public string SetTypeName(int type)
        {
            MySqlCommand cmd;
            string sbt = "";
            try
            {
                DbConnect();

                // type is concatenated as an integer and matched against m_type.sn.
                cmd = new MySqlCommand("SELECT name FROM m_type WHERE sn = " + type, conn);
                // The scalar is fetched twice; when no row exists the result stays the empty
                // string.
                if (cmd.ExecuteScalar() != null)
                {
                    sbt = (string)cmd.ExecuteScalar();
                }

                cmd.Dispose();
                DbDisConnect();
                // status is left unchanged on success.
                return sbt;
            }

            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }

                return "";
            }
        }

        /// <summary>
        /// Drops and recreates the database named in the connection string, returning 0 on success
        /// and 1 on failure.
        /// </summary>
        public int CreateTable()
        {
            try
            {
                // If the database in the connection string is absent, Open fails, BeginTransaction
                // throws, and the outer handler returns 1.
                DbConnect();
                //トランザクションを開始
                MySqlCommand cmd = conn.CreateCommand();
                MySqlTransaction trans = conn.BeginTransaction();

                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    //DB削除
                    cmd.CommandText = "DROP DATABASE IF EXISTS db_imdakoku";
                    // Drops the whole database, all tables included.
                    cmd.ExecuteNonQuery();
                    //DB作成
                    cmd.CommandText = "CREATE DATABASE IF NOT EXISTS db_imdakoku CHARACTER SET utf8 COLLATE utf8_general_ci";
                    // Recreated empty with utf8 and utf8_general_ci; no tables are created here.
                    cmd.ExecuteNonQuery();

                    trans.Commit();

                    cmd.Dispose();
                    DbDisConnect();
                    // Sets SelSuc and returns 0.
                    status = (int)Status.SelSuc;

                    return 0;

                }
                catch (MySqlException e)
                {
                    // Only MySqlException is caught here; other errors reach the outer handler
                    // without a rollback.
                    Console.WriteLine(e.Message);
                    //ロールバック
                    trans.Rollback();
                    DbDisConnect();
                    status = (int)Status.DBError;
                    return 1;
                }
            }
            catch (Exception e)
            {
                if (e.Message.Contains("Connection must be valid and open."))
                {
                    status = (int)Status.DBNon;
                }
                else if (e.Message.Contains("doesn't exist"))
                {
                    status = (int)Status.DBError;
                }
                return 1;
            }
        }

        //********************
        //SelDakoku型
        //********************
        public class SelDakoku
        {
            /// <summary>
            /// Day key as "yyyy/MM/dd", already moved back one day for code-9 stamps.
            /// </summary>
            public string Date { get; set; }
            /// <summary>
            /// HH:mm for stamps, the after_val text for edits.
            /// </summary>
            public string Str { get; set; }
            /// <summary>
            /// One of the C_ type codes.
            /// </summary>
            public int Type { get; set; }
            /// <summary>
            /// create_date of the row, compared to choose the newest edit.
            /// </summary>
            public DateTime CreateDate { get; set; }
        }

        //********************
        //打刻データ保管
        //********************
        public class DgDupDkk
        {
            /// <summary>
            /// Date in "yyyy/MM/dd" form, compared with the next stamp's date to detect repeats.
            /// </summary>
            public string DakokuDay { get; set; } // 打刻日付
            public int DakokuType { get; set; } // 打刻種類
            /// <summary>
            /// HH:mm time, or an edit's value when a newer edit replaced it.
            /// </summary>
            public string DakokuTime { get; set; } // 打刻時刻
        }

        public class DupList
        {
            /// <summary>
            /// One run of same-type stamps on one day.
            /// </summary>
            public List<DgDupDkk> ls { get; set; }
        }

        //********************
        //DataGrid型(Dakoku)
        //********************
        public class DgDakoku
        {
            /// <summary>
            /// Full date with the culture-dependent weekday suffix; SelectDupList matches its day
            /// argument against this text.
            /// </summary>
            public string DakokuDate { get; set; } // 打刻日付
            /// <summary>
            /// HH:mm, "※" when stamps of this type disagree, or null when there is none.
            /// </summary>
            public string SyussyaTime { get; set; } // 出社
            /// <summary>
            /// "*" when set, "" when cleared by an edit, null when neither stamp nor edit exists.
            /// </summary>
            public string TyokkouFlg { get; set; } // 直行
            public string TaisyaTime { get; set; } // 退社
            public string TetuyaTime { get; set; } // 徹夜
            public string TyokkiFlg { get; set; } // 直帰
            public string Gaisyutu1Time { get; set; } // 外出1時間
            public string Modori1Time { get; set; } // 戻り1時間
            public string Gaisyutu2Time { get; set; } // 外出2時間
            public string Modori2Time { get; set; } // 戻り2時間
            public string Gaisyutu3Time { get; set; } // 外出3時間
            public string Modori3Time { get; set; } // 戻り3時間
            public string Bikou { get; set; } // 備考
            /// <summary>
            /// MM/dd with the weekday suffix.
            /// </summary>
            public string DateShort { get; set; } // 歳出用
        }

        //********************
        //打刻(単日)編集型
        //********************
        public class DayDkk
        {
            /// <summary>
            /// Sent as DateTime.ToString(), i.e. in the current culture's format.
            /// </summary>
            public DateTime date { get; set; }
            public int type { get; set; }
            public string beforeStr { get; set; }
            /// <summary>
            /// Stored as after_val; the views read it as a time, a "1"/"0" flag or text, depending
            /// on type.
            /// </summary>
            public string afterStr { get; set; }
        }

        //********************
        //利用者SELECTのデータ保管
        //********************
        public class SelEmp
        {
            /// <summary>
            /// Holds one t_user row before it is copied into a DgEmpList.
            /// </summary>
            public string Code { get; set; }
            public string Name { get; set; }
            public string Card { get; set; }
            public string AggName { get; set; }
        }

        //********************
        //DataGrid型（利用者リスト）
        //********************
        public class DgEmpList
        {
            /// <summary>
            /// Starts false for every row built here.
            /// </summary>
            public bool IsChecked { get; set; } // チェックボックス
            public string EmpCode { get; set; } // 社員No.
            public string EmpName { get; set; } // 氏名
            public string EmpCard { get; set; } // カードNo.
            /// <summary>
            /// Group name, "" when the joined name is NULL.
            /// </summary>
            public string EmpAggName { get; set; } // 集計設定名
        }

        //********************
        //利用者編集型
        //********************
        public class SelEmpList
        {
            public string Code { get; set; } // 社員No.
            public string Name { get; set; } // 氏名
            public string Mail { get; set; } // メールアドレス
            public string Pass { get; set; } // パスワード
            public string Card { get; set; } // カードNo.
            /// <summary>
            /// agg_group number, while AggGrp is the joined group name.
            /// </summary>
            public int AggNum { get; set; } // 集計種別
            public string AggGrp { get; set; } // 集計グループ
        }

        //********************
        //SELECTデータ保管
        //********************
        public class SelAdmin
        {
            /// <summary>
            /// Only the id column is read into it.
            /// </summary>
            public string Id { get; set; }
        }

        //********************
        //DataGrid型（管理者リスト）
        //********************
        public class DgAdminList
        {
            public string Id { get; set; } // ID
        }

        //********************
        //システム管理の最新設定読み込み型
        //********************
        public class SetComList
        {
            /// <summary>
            /// Setting name and its text value from t_setting.
            /// </summary>
            public string Name { get; set; }
            public string Value { get; set; }
        }

        //********************
        //ログ集計型
        //********************
        public class DgLog
        {
            /// <summary>
            /// Stamp or edit create_date in the current culture's format.
            /// </summary>
            public string CreateDate { get; set; } // 処理日付
            public string User { get; set; } // 対象氏名
            public string Date { get; set; } // 対象日
            public string Sbt { get; set; } // 打刻名称
            /// <summary>
            /// HH:mm for stamps, "-" for edits.
            /// </summary>
            public string Dakoku { get; set; } // 打刻
            /// <summary>
            /// Before value for edits, "-" for stamps.
            /// </summary>
            public string BeforeEdit { get; set; } // 変更前
            public string AfterEdit { get; set; } // 変更後
            public string EditUser { get; set; } // 操作者
        }

        //********************
        //DataGrid型集計(Agg)
        //********************
        public class DgAgg
        {
            public string DakokuDate { get; set; } // 打刻日付
            public string DateShort { get; set; } // 報酬計算用
            /// <summary>
            /// Weekday digit from Weekd, "0" for Sunday.
            /// </summary>
            public string DakokuWkd { get; set; } // 曜日
            public string SyussyaTime { get; set; } // 出社
            public string TyokkouFlg { get; set; } // 直行
            public string TaisyaTime { get; set; } // 退社
            public string TetuyaTime { get; set; } // 徹夜
            public string TyokkiFlg { get; set; } // 直帰
            public string Gaisyutu1Time { get; set; } // 外出1時間
            public string Modori1Time { get; set; } // 戻り1時間
            public string Gaisyutu2Time { get; set; } // 外出2時間
            public string Modori2Time { get; set; } // 戻り2時間
            public string Gaisyutu3Time { get; set; } // 外出3時間
            public string Modori3Time { get; set; } // 戻り3時間
            public string Bikou { get; set; } // 備考 

            /// <summary>
            /// Start rounded up to StepTime, as HH:mm.
            /// </summary>
            public string SyussyaStepTime { get; set; } // 出社PT時刻
            /// <summary>
            /// End rounded down to StepTime, wrapped past midnight.
            /// </summary>
            public string TaisyaStepTime { get; set; } // 退社PT時刻
            /// <summary>
            /// Sum of the three go and back pairs, as H:mm.
            /// </summary>
            public string GaisyutuSumTime { get; set; } // 外出合計時間
            /// <summary>
            /// Rounded span minus breaks and outings.
            /// </summary>
            public string KinmuTime { get; set; } // 勤務時間
            public string KinmuStepTime { get; set; } // 勤務PT時間
            /// <summary>
            /// Break minutes inside the rounded span.
            /// </summary>
            public string KyukeiTime { get; set; } // 休憩時間
            /// <summary>
            /// Worked minutes inside the EveWork window on working days.
            /// </summary>
            public string ZangyoTime { get; set; } // 残業時間
            /// <summary>
            /// Worked minutes inside the MidWork window on working days.
            /// </summary>
            public string SinZanTime { get; set; } // 深夜残業時間
            /// <summary>
            /// Equals KinmuTime on days outside WorkDay.
            /// </summary>
            public string KyusyutuTime { get; set; } // 休出時間
            /// <summary>
            /// Rounded start minus the scheduled start, when positive.
            /// </summary>
            public string TikokuTime { get; set; } // 遅刻時間
            /// <summary>
            /// Scheduled end minus the rounded end, when positive.
            /// </summary>
            public string SotaiTime { get; set; } // 早退時間
        }

        //********************
        //DataGrid型（集計合計）
        //********************
        public class DgTotalAgg
        {
            public string TotalWorkDays { get; set; } // 勤務日数
            public string TotalNoWorkDays { get; set; } // 不勤日数
            public string TotalWorkCnt { get; set; } // 勤務回数
            public string TotalOverWorkCnt { get; set; } // 残業回数
            public string TotalMidOverWorkCnt { get; set; } // 深夜残業回数
            public string TotalUnWorkCnt { get; set; }
            public string TotalLateCnt { get; set; } // 遅刻回数
            public string TotalLeEarlyCnt { get; set; } // 早退回数
        }

        //********************
        //集計設定一覧取得
        //********************
        public class AggGrList
        {
            /// <summary>
            /// t_aggsetting.sn, the value stored in t_user.agg_group.
            /// </summary>
            public int GroupNum { get; set; }
            public string GroupName { get; set; }
        }

        //********************
        //集計設定取得
        //********************
        public class AggSetList
        {
            public string Name { get; set; }
            /// <summary>
            /// Times are text parsed by ToMinutes as "H:mm", so an empty or malformed value
            /// disables that boundary.
            /// </summary>
            public string WorkHourSt { get; set; }
            public string WorkHourEd { get; set; }
            /// <summary>
            /// Rounding unit in minutes, as text.
            /// </summary>
            public string StepTime { get; set; }
            /// <summary>
            /// Digits of the working weekdays, matched against Weekd's digit for each day.
            /// </summary>
            public string WorkDay { get; set; }
            /// <summary>
            /// The Lunch, Eve, Mid and Any1 to Any3 windows are subtracted as breaks; the EveWork
            /// and MidWork windows measure ZangyoTime and SinZanTime.
            /// </summary>
            public string LunchSt { get; set; }
            public string LunchEd { get; set; }
            public string EveSt { get; set; }
            public string EveEd { get; set; }
            public string EveWorkSt { get; set; }
            public string EveWorkEd { get; set; }
            public string MidSt { get; set; }
            public string MidEd { get; set; }
            public string MidWorkSt { get; set; }
            public string MidWorkEd { get; set; }
            public string Any1St { get; set; }
            public string Any1Ed { get; set; }
            public string Any2St { get; set; }
            public string Any2Ed { get; set; }
            public string Any3St { get; set; }
            public string Any3Ed { get; set; }
            public string AnyWorkFlg { get; set; }
            public string AnyWorkSt { get; set; }
            public string AnyWorkEd { get; set; }
        }
    }
}
