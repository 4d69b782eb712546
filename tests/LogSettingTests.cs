/*
 * Checks the log searches, the common and group settings, the punch names and CreateTable.
 */
using System.Linq;
using TimeRec;
using Xunit;

namespace Tests
{
    public class LogSettingTests : DbTest
    {
        private readonly DBControler db = new DBControler();

        [Fact]
        public void SearchLogListsPunchesAndEditsOfTheMonth()
        {
            db.EmployeeInsert("E001", "山田太郎", "", "CARD1", 0, "pw");
            db.EmployeeInsert("E002", "佐藤花子", "", "CARD2", 0, "pw");
            Punch(1, "2026-11-01 09:00:00", DBControler.C_SYUSSYA);
            Punch(2, "2026-11-30 18:00:00", DBControler.C_TAISYA);
            Punch(1, "2026-12-01 09:00:00", DBControler.C_SYUSSYA);
            db.EditTimeInsert("admin", "CARD1", "2026-11-01 09:00:00", DBControler.C_SYUSSYA, "09:00", "08:45");

            var all = db.SearchLog("2026", "11", "");
            // Punches of the month come first with their time. The December punch is left out, and
            // edits follow with "-" as punch time, carrying before, after and editor.
            Assert.Equal(new[] { "山田太郎 2026/11/01 出社 09:00", "佐藤花子 2026/11/30 退社 18:00", "山田太郎 2026/11/01 出社 -" },
                all.Select(l => l.User + " " + l.Date + " " + l.Sbt + " " + l.Dakoku));
            Assert.Equal(new[] { "09:00", "08:45", "admin" }, new[] { all[2].BeforeEdit, all[2].AfterEdit, all[2].EditUser });

            // A non-empty third argument keeps only that employee code's entries.
            Assert.Equal(new[] { "2026/11/30" }, db.SearchLog("2026", "11", "E002").Select(l => l.Date));
        }

        [Fact]
        public void SearchSimebiLogListsTheClosingPeriod()
        {
            db.EmployeeInsert("E001", "山田太郎", "", "CARD1", 0, "pw");
            Punch(1, "2026-10-20 09:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-10-21 09:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-11-20 18:00:00", DBControler.C_TAISYA);
            Punch(1, "2026-11-21 09:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-12-01 09:00:00", DBControler.C_SYUSSYA);
            db.EditTimeInsert("admin", "CARD1", "2026-11-20 18:00:00", DBControler.C_TAISYA, "18:00", "18:30");

            // Closing on the 20th covers 10/21 to 11/20, so 10/20 and 11/21 drop out and the edit
            // is listed last.
            var log = db.SearchSimebiLog("2026", "11", "E001", 20);
            Assert.Equal(new[] { "2026/10/21 09:00", "2026/11/20 18:00", "2026/11/20 -" }, log.Select(l => l.Date + " " + l.Dakoku));

            // Closing at the month's end: the whole month, and no later.
            log = db.SearchSimebiLog("2026", "11", "E001", 31);
            // Closing on the 31st covers 11/01 to 11/30 of November, so 10/21 and 12/01 drop out.
            Assert.Equal(new[] { "2026/11/20 18:00", "2026/11/21 09:00", "2026/11/20 -" }, log.Select(l => l.Date + " " + l.Dakoku));
        }

        [Fact]
        public void ComSettingsReadAndUpdate()
        {
            // The database starts with one common setting, sWork=09:00, which MainWindow copies
            // into ScreenCom.sWork.
            Assert.Equal(new[] { "sWork=09:00" }, db.SelComAllSetting().Select(s => s.Name + "=" + s.Value));
            // Both arguments are SQL fragments, a CASE branch and a name list, so the caller
            // supplies the quotes.
            db.UpdateComSetting("WHEN name = 'sWork' THEN '08:30'", "'sWork'");
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            Assert.Equal("08:30", db.SelComAllSetting().Single().Value);
        }

        [Fact]
        public void AggSettingJobs()
        {
            db.InsertAggSetting("標準", "name, work_hour_st, work_hour_ed, work_day", "'標準', '09:00', '18:00', '12345'");
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            db.InsertAggSetting("標準", "name", "'標準'");
            // A second group with the same name is refused, and groups are numbered 1, 2 in
            // insertion order.
            Assert.Equal((int)DBControler.Status.UpFal, db.status);
            db.InsertAggSetting("夜勤", "name", "'夜勤'");
            Assert.Equal(new[] { "1 標準", "2 夜勤" }, db.SelAggGrList().Select(g => g.GroupNum + " " + g.GroupName));

            var set = db.SelAggAllSetting("標準");
            // A column left unset reads back as an empty string.
            Assert.Equal(new[] { "標準", "09:00", "18:00", "12345", "" }, new[] { set.Name, set.WorkHourSt, set.WorkHourEd, set.WorkDay, set.LunchSt });
            // The second argument is a raw SET list of column assignments.
            db.UpdateAggSetting("標準", "lunch_st = '12:00', any_work_ed = '23:00'");
            set = db.SelAggAllSetting("標準");
            Assert.Equal(new[] { "12:00", "23:00" }, new[] { set.LunchSt, set.AnyWorkEd });

            // Deleting group 1 leaves group 11 as it is.
            for (int n = 3; n <= 11; n++)
            {
                db.InsertAggSetting("g" + n, "name", "'g" + n + "'");
            }
            db.EmployeeInsert("E001", "山田太郎", "", "CARD1", 1, "pw");
            db.EmployeeInsert("E002", "佐藤花子", "", "CARD2", 11, "pw");
            db.DeleteAggSetting("標準");
            Assert.Null(db.SelAggAllSetting("標準"));
            Assert.Equal("2 夜勤", db.SelAggGrList().Select(g => g.GroupNum + " " + g.GroupName).First());
            // Deleting group 1 moves its employees to 0 and leaves group 11 and the other numbers
            // as they were.
            Assert.Equal(new[] { 0, 11 }, new[] { db.EmployeeOneSelect("E001", "山田太郎").AggNum, db.EmployeeOneSelect("E002", "佐藤花子").AggNum });
        }

        [Fact]
        public void SetTypeNameGivesThePunchName()
        {
            Assert.Equal(new[] { "出社", "直行", "戻り3" }, new[] { db.SetTypeName(DBControler.C_SYUSSYA), db.SetTypeName(DBControler.C_TYOKKOU), db.SetTypeName(DBControler.C_MODORI3) });
            // An unknown type gives an empty name.
            Assert.Equal("", db.SetTypeName(99));
        }

        [Fact]
        public void CreateTableLeavesAnEmptyDatabase()
        {
            // CreateTable returns 0, and afterwards db_imdakoku holds no tables.
            Assert.Equal(0, db.CreateTable());
            Assert.Equal(0, Count("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = 'db_imdakoku'"));

            // Without the database there is nothing to connect to, so nothing is created.
            Assert.Equal(0, Repo.Run("mysql", "-e \"DROP DATABASE db_imdakoku\"", out _));
            // Once the database is dropped, CreateTable returns 1.
            Assert.Equal(1, db.CreateTable());
        }
    }
}
