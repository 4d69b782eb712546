/*
 * Checks DBControler's month views and deletions against a freshly loaded database. Each test
 * seeds t_dakoku through the inherited Punch helper and adds edits through the controller. It then
 * asserts on the rows from SearchMonth, SearchAggMonth or SelectDupList, or on table counts. The
 * base DbTest constructor reloads the schema before this class's constructor adds the employee.
 * Punches use user 1 while lookups go by CARD1, so the tests rely on that employee getting number
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeRec;
using Xunit;

namespace Tests
{
    public class MonthTests : DbTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own controller and no
        /// controller state carries over.
        /// </summary>
        private readonly DBControler db = new DBControler();

        public MonthTests()
        {
            db.EmployeeInsert("E001", "山田太郎", "", "CARD1", 0, "pw");
        }

        [Fact]
        public void SearchMonthToMonthEndShowsPunchesAndEdits()
        {
            Punch(1, "2026-11-05 09:10:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-11-05 18:20:00", DBControler.C_TAISYA);
            Punch(1, "2026-11-05 09:10:00", DBControler.C_TYOKKOU);
            Punch(1, "2026-11-30 12:00:00", DBControler.C_GAISYUTU);
            Punch(1, "2026-11-30 13:00:00", DBControler.C_MODORI);
            Punch(1, "2026-12-01 09:00:00", DBControler.C_SYUSSYA);
            // The edit is keyed by card, punch time and type, and the test expects its after value
            // 19:00 to replace the punched 18:20.
            db.EditTimeInsert("admin", "CARD1", "2026-11-05 18:20:00", DBControler.C_TAISYA, "18:20", "19:00");

            // Closing day 31 for month 11 covers November 1 to 30, so rows[4] is the 5th and
            // rows[29] the 30th; the December punch falls outside, leaving one row with a
            // SyussyaTime.
            var rows = db.SearchMonth("CARD1", "2026", "11", 31);
            Assert.Equal(30, rows.Count);
            Assert.Equal("2026/11/05(木)", rows[4].DakokuDate);
            Assert.Equal(new[] { "09:10", "*", "19:00" }, new[] { rows[4].SyussyaTime, rows[4].TyokkouFlg, rows[4].TaisyaTime });
            Assert.Equal(new[] { "12:00", "13:00" }, new[] { rows[29].Gaisyutu1Time, rows[29].Modori1Time });
            Assert.Equal(1, rows.Count(r => r.SyussyaTime != null));
        }

        [Fact]
        public void SearchMonthTo20thRunsFromThe21stOfTheMonthBefore()
        {
            Punch(1, "2026-10-20 09:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-10-21 09:01:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-11-20 09:02:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-11-21 09:03:00", DBControler.C_SYUSSYA);
            db.EditDayInsert("admin", "CARD1", new List<DBControler.DayDkk>
            {
                new DBControler.DayDkk { date = new DateTime(2026, 11, 20, 9, 2, 0), type = DBControler.C_SYUSSYA, beforeStr = "09:02", afterStr = "08:55" },
            });

            // Closing day 20 for month 11 covers October 21 to November 20, which is 11 plus 20
            // days or 31 rows; the punches on October 20 and November 21 stay out, and the edit
            // shows 08:55 on the last row.
            var rows = db.SearchMonth("CARD1", "2026", "11", 20);
            Assert.Equal(31, rows.Count);
            Assert.Equal("2026/10/21(水)", rows[0].DakokuDate);
            Assert.Equal("2026/11/20(金)", rows[30].DakokuDate);
            Assert.Equal(new[] { "09:01", "08:55" }, rows.Where(r => r.SyussyaTime != null).Select(r => r.SyussyaTime));
        }

        [Fact]
        public void SearchMonthTo30thClosesOnTheMonthsLastDayWhenShorter()
        {
            Punch(1, "2026-10-31 09:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-12-01 09:01:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-12-30 09:02:00", DBControler.C_SYUSSYA);

            // October has 31 days, so the period closing on November 30 opens on October 31;
            // December's opens on December 1 because November ends on its 30th.
            var nov = db.SearchMonth("CARD1", "2026", "11", 30);
            Assert.Equal(new[] { "2026/10/31(土)", "2026/11/30(月)" }, new[] { nov[0].DakokuDate, nov[nov.Count - 1].DakokuDate });
            Assert.Equal("09:00", nov[0].SyussyaTime);
            var dec = db.SearchMonth("CARD1", "2026", "12", 30);
            Assert.Equal(new[] { "2026/12/01(火)", "2026/12/30(水)" }, new[] { dec[0].DakokuDate, dec[dec.Count - 1].DakokuDate });
            Assert.Equal(new[] { "09:01", "09:02" }, new[] { dec[0].SyussyaTime, dec[29].SyussyaTime });
            // With closing day 28 the February period runs from January 29, and SearchAggMonth is
            // expected to use the same dates.
            var feb = db.SearchAggMonth("CARD1", "2026", "02", 28);
            Assert.Equal(new[] { "2026/01/29(木)", "2026/02/28(土)" }, new[] { feb[0].DakokuDate, feb[feb.Count - 1].DakokuDate });
            Assert.Empty(db.SelectDupList("CARD1", "2026", "11", 30, "2026/11/30(月)"));
        }

        [Fact]
        public void TwoDifferentSyussyaOnOneDayShowMarkAndDupList()
        {
            Punch(1, "2026-11-05 09:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-11-05 09:30:00", DBControler.C_SYUSSYA);

            // The day's column is expected to show the ※ mark instead of either time, and
            // SelectDupList to give both times; Distinct keeps the check free of how many rows
            // each time comes back in.
            Assert.Equal("※", db.SearchMonth("CARD1", "2026", "11", 31)[4].SyussyaTime);
            var dups = db.SelectDupList("CARD1", "2026", "11", 31, "2026/11/05(木)");
            Assert.Equal(new[] { "09:00", "09:30" }, dups.Select(d => d.DakokuTime).Distinct());
            Assert.All(dups, d => Assert.Equal(DBControler.C_SYUSSYA, d.DakokuType));
        }

        [Fact]
        public void DkkDeleteBacksUpEveryPunchAndEdit()
        {
            Punch(1, "2026-11-05 09:00:00", DBControler.C_SYUSSYA);
            db.EditTimeInsert("admin", "CARD1", "2026-11-05 09:00:00", DBControler.C_SYUSSYA, "09:00", "08:50");
            // DkkDelete takes no period and is expected to empty both tables, with the punch and
            // its edit kept in the backup tables with delete_date set.
            db.DkkDelete();
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            Assert.Equal(0, Count("SELECT COUNT(*) FROM t_dakoku") + Count("SELECT COUNT(*) FROM t_dakoku_edit"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM t_dakoku_bk WHERE delete_date IS NOT NULL"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM t_dakokuedit_bk WHERE after_val = '08:50' AND delete_date IS NOT NULL"));
        }

        [Fact]
        public void DkkPriodDeleteRemovesOnlyThePeriod()
        {
            // Punches on the day before and the day after the October to November range check that
            // the bounds cover whole months only; just the two inside punches and the October 1
            // edit should move to backup.
            Punch(1, "2026-09-30 18:00:00", DBControler.C_TAISYA);
            Punch(1, "2026-10-01 09:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-11-30 18:00:00", DBControler.C_TAISYA);
            Punch(1, "2026-12-01 09:00:00", DBControler.C_SYUSSYA);
            db.EditTimeInsert("admin", "CARD1", "2026-10-01 09:00:00", DBControler.C_SYUSSYA, "09:00", "08:50");
            db.DkkPriodDelete("2026", "10", "2026", "11");
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            Assert.Equal(new[] { "2026-09-30", "2026-12-01" }, new[] { ((DateTime)Scalar("SELECT MIN(dakoku) FROM t_dakoku")).ToString("yyyy-MM-dd"), ((DateTime)Scalar("SELECT MAX(dakoku) FROM t_dakoku")).ToString("yyyy-MM-dd") });
            Assert.Equal(2, Count("SELECT COUNT(*) FROM t_dakoku_bk"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM t_dakoku_edit"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM t_dakokuedit_bk"));
        }
    }
}
