/*
 * Checks DBControler's punch path. DkkCheck looks up a card, sets the controller's user and status
 * and returns a code from the day's punches, and the insert methods then write punches for that
 * user. Tests mix these calls with rows seeded by the base helpers and counts read back from
 * t_dakoku.
 */
using System;
using TimeRec;
using TimeRec.Class;
using Xunit;

namespace Tests
{
    public class PunchTests : DbTest
    {
        private readonly DBControler db = new DBControler();

        public PunchTests()
        {
            db.EmployeeInsert("E001", "山田太郎", "", "CARD1", 0, "pw");
        }

        /// <summary>
        /// Counts today's punches of one type for user 1.
        /// </summary>
        private long Punches(int type)
        {
            return Count("SELECT COUNT(*) FROM t_dakoku WHERE user = 1 AND type = @p0 AND DATE(dakoku) = CURDATE()", type);
        }

        [Fact]
        public void DkkCheckSetsTheUserAndGivesTheDaysLatestPunch()
        {
            db.status = (int)DBControler.Status.DBNon; // left by an earlier failed call
            // A card with no punch today gives 0, and status is expected to become SelSuc whatever
            // it held before.
            Assert.Equal(0, db.DkkCheck("CARD1"));
            Assert.Equal((int)DBControler.Status.SelSuc, db.status);
            Assert.Equal("山田太郎", db.user);
            db.GoWorkInsert(0);
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            // After a punch, DkkCheck returns the type of the day's latest one.
            Assert.Equal(DBControler.C_SYUSSYA, db.DkkCheck("CARD1"));
        }

        [Fact]
        public void DkkCheckOfAnUnknownCardIsUserFal()
        {
            db.DkkCheck("CARD1");
            // A failed lookup returns Status.Other and sets UserFal; the earlier successful check
            // does not keep its user for GoWorkInsert, which then writes no row.
            Assert.Equal((int)DBControler.Status.Other, db.DkkCheck("NOCARD"));
            Assert.Equal((int)DBControler.Status.UserFal, db.status);
            db.GoWorkInsert(0);
            Assert.Equal((int)DBControler.Status.UserFal, db.status);
            Assert.Equal(0, Count("SELECT COUNT(*) FROM t_dakoku"));
        }

        [Fact]
        public void YesterdaysLastPunchNotRetireGives99()
        {
            Punch(1, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 09:00:00", DBControler.C_SYUSSYA);
            // A previous-day last punch that is not TAISYA gives 99, and a TAISYA after it brings
            // the result back to 0.
            Assert.Equal(99, db.DkkCheck("CARD1"));
            Punch(1, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 18:00:00", DBControler.C_TAISYA);
            Assert.Equal(0, db.DkkCheck("CARD1"));
        }

        [Fact]
        public void TyokkouRecordsSyussyaAtTheSettingAndTyokkou()
        {
            ScreenCom.sWork = "08:30";
            db.DkkCheck("CARD1");
            db.GoWorkInsert(1);
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            string at = DateTime.Now.ToString("yyyy-MM-dd") + " 08:30:00";
            // GoWorkInsert(1) is expected to write two rows, of types 1 and 10, at today's date
            // with the sWork time rather than the current time.
            Assert.Equal(2, Count("SELECT COUNT(*) FROM t_dakoku WHERE user = 1 AND dakoku = @p0 AND type IN (1, 10)", at));
        }

        [Fact]
        public void EachPunchIsRecordedWithItsType()
        {
            db.DkkCheck("CARD1");
            db.GoOutInsert(DBControler.C_GAISYUTU2);
            db.GoBackInsert(DBControler.C_MODORI2);
            db.RetireInsert();
            db.AllNightInsert();
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            foreach (int type in new[] { DBControler.C_GAISYUTU2, DBControler.C_MODORI2, DBControler.C_TAISYA, DBControler.C_TETUYA })
            {
                Assert.Equal(1, Punches(type));
            }
        }

        [Fact]
        public void SelLatestDakokuTimeGivesTheLatestPunchOfToday()
        {
            Assert.Null(db.SelLatestDakokuTime("CARD1"));
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // Times just after midnight have already passed whenever the test runs, so both
            // punches count as today and the later one is the latest.
            Punch(1, today + " 00:01:00", DBControler.C_SYUSSYA);
            Punch(1, today + " 00:02:00", DBControler.C_GAISYUTU);
            Assert.Equal(DateTime.Parse(today + " 00:02:00"), db.SelLatestDakokuTime("CARD1"));
            // An unknown card gives null and leaves UserFal in status.
            Assert.Null(db.SelLatestDakokuTime("NOCARD"));
            Assert.Equal((int)DBControler.Status.UserFal, db.status);
        }
    }
}
