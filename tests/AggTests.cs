/*
 * Checks SearchAggMonth, whose rows are indexed from day 1 at index 0, so rows[1] is Monday
 * 2026-11-02 and rows[6] is Saturday the 7th.
 */
using System.Linq;
using TimeRec;
using Xunit;

namespace Tests
{
    public class AggTests : DbTest
    {
        private readonly DBControler db = new DBControler();

        /// <summary>
        /// SyussyaStep|TaisyaStep|Gaisyutu|Kinmu|Kyukei|Zangyo|SinZan|Kyusyutu|Tikoku|Sotai, "-" for empty.
        /// </summary>
        private static string Shown(DBControler.DgAgg r)
        {
            return string.Join("|", new[] { r.SyussyaStepTime, r.TaisyaStepTime, r.GaisyutuSumTime, r.KinmuTime, r.KyukeiTime,
                r.ZangyoTime, r.SinZanTime, r.KyusyutuTime, r.TikokuTime, r.SotaiTime }.Select(v => v ?? "-"));
        }

        [Fact]
        public void SearchAggMonthComputesFromTheEmployeesSetting()
        {
            db.InsertAggSetting("標準", "name, work_hour_st, work_hour_ed, step_time, work_day, lunch_st, lunch_ed, eve_work_st, eve_work_ed, mid_work_st, mid_work_ed",
                "'標準', '09:00', '18:00', '15', '12345', '12:00', '13:00', '18:00', '22:00', '22:00', '05:00'");
            db.EmployeeInsert("E001", "山田太郎", "", "CARD1", 1, "pw");
            db.EmployeeInsert("E002", "佐藤花子", "", "CARD2", 0, "pw");
            foreach (int user in new[] { 1, 2 })
            {
                Punch(user, "2026-11-02 09:20:00", DBControler.C_SYUSSYA);
                Punch(user, "2026-11-02 14:00:00", DBControler.C_GAISYUTU);
                Punch(user, "2026-11-02 14:30:00", DBControler.C_MODORI);
                Punch(user, "2026-11-02 20:10:00", DBControler.C_TAISYA);
                Punch(user, "2026-11-03 09:00:00", DBControler.C_SYUSSYA);
                Punch(user, "2026-11-07 10:00:00", DBControler.C_SYUSSYA);
                Punch(user, "2026-11-07 15:00:00", DBControler.C_TAISYA);
            }

            var rows = db.SearchAggMonth("CARD1", "2026", "11", 31);
            Assert.Equal("1", rows[1].DakokuWkd);
            // The 09:20 start rounds up to the 15-minute step, 09:30, giving 0:30 late, and 20:10
            // rounds down to 20:00. The work time is 10:30 less the 1:00 lunch and the 0:30
            // outing, 9:00, and 18:00–20:00 gives 2:00 overtime.
            Assert.Equal("09:30|20:00|0:30|9:00|1:00|2:00|-|-|0:30|-", Shown(rows[1]));
            // The 3rd has only an arrival, so every column is empty.
            Assert.Equal("-|-|-|-|-|-|-|-|-|-", Shown(rows[2]));
            // Saturday lies outside work_day 12345, so the 4:00 (10:00–15:00 less lunch) is also
            // holiday work, with no late or early time.
            Assert.Equal("10:00|15:00|-|4:00|1:00|-|-|4:00|-|-", Shown(rows[6]));

            Assert.All(db.SearchAggMonth("CARD2", "2026", "11", 31), r => Assert.Null(r.KinmuTime ?? r.SyussyaStepTime));
        }

        /// <summary>
        /// A night shift: work hours and a break that run past midnight, and a 退社 edited to the next morning.
        /// </summary>
        [Fact]
        public void StepRoundingAndWindowsPastMidnight()
        {
            db.InsertAggSetting("夜勤", "name, work_hour_st, work_hour_ed, step_time, work_day, mid_st, mid_ed, mid_work_st, mid_work_ed",
                "'夜勤', '22:00', '05:00', '30', '12345', '23:30', '00:30', '22:00', '05:00'");
            db.EmployeeInsert("E001", "山田太郎", "", "CARD1", 1, "pw");
            Punch(1, "2026-11-09 22:00:00", DBControler.C_SYUSSYA);
            Punch(1, "2026-11-10 22:10:00", DBControler.C_SYUSSYA);
            db.EditTimeInsert("admin", "CARD1", "2026-11-09 04:59:00", DBControler.C_TAISYA, "", "04:59");
            db.EditTimeInsert("admin", "CARD1", "2026-11-10 03:00:00", DBControler.C_TAISYA, "", "03:00");

            var rows = db.SearchAggMonth("CARD1", "2026", "11", 31);
            // The 04:59 leave edited on the 9th ends that night's shift and rounds down to 04:30.
            // 22:00–04:30 less the 23:30–00:30 break gives 5:30, all in the night window, and the
            // shift left 0:30 before 05:00.
            Assert.Equal("22:00|04:30|-|5:30|1:00|-|5:30|-|-|0:30", Shown(rows[8]));
            Assert.Equal("22:30|03:00|-|3:30|1:00|-|3:30|-|0:30|2:00", Shown(rows[9]));
        }
    }
}
