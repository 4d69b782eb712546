/*
 * Checks DBControler's admin and employee calls through db.status, which each call sets: UpSuc or
 * UpFal after a write, SelSuc after a matching admin login.
 */
using System.Linq;
using TimeRec;
using Xunit;

namespace Tests
{
    public class AdminEmployeeTests : DbTest
    {
        private readonly DBControler db = new DBControler();

        [Fact]
        public void AdminJobs()
        {
            db.AdminInsert("admin", "secret");
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            // A second insert with an existing ID is refused, so admin IDs are unique, and the
            // list keeps insertion order, admin then boss.
            db.AdminInsert("admin", "other");
            Assert.Equal((int)DBControler.Status.UpFal, db.status);
            db.AdminInsert("boss", "pw");
            Assert.Equal(new[] { "admin", "boss" }, db.AdminSelect().Select(a => a.Id));

            db.IsAdmin("admin", "secret");
            Assert.Equal((int)DBControler.Status.SelSuc, db.status);
            db.AdminUpdate("admin", "changed");
            db.IsAdmin("admin", "secret");
            // After the update, the old password no longer matches and the status is 97; the new
            // one gives SelSuc.
            Assert.Equal(97, db.status);
            db.IsAdmin("admin", "changed");
            Assert.Equal((int)DBControler.Status.SelSuc, db.status);

            db.AdminDelete("admin");
            Assert.Equal(new[] { "boss" }, db.AdminSelect().Select(a => a.Id));
            db.IsAdmin("admin", "changed");
            Assert.Equal(97, db.status);
        }

        [Fact]
        public void EmployeeInsertRefusesAClashOfCodeMailOrCard()
        {
            db.EmployeeInsert("E001", "山田太郎", "yamada@example.jp", "CARD1", 0, "pw");
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            // Each clash reuses exactly one of E001's code, mail or card, with the other two
            // fresh, and each is refused.
            foreach (var clash in new[] { new[] { "E001", "", "CARD2" }, new[] { "E002", "yamada@example.jp", "CARD2" }, new[] { "E002", "", "CARD1" } })
            {
                db.EmployeeInsert(clash[0], "別人", clash[1], clash[2], 0, "pw");
                Assert.Equal((int)DBControler.Status.UpFal, db.status);
            }
            // A fresh code and card with an empty mail are accepted, leaving exactly two rows.
            db.EmployeeInsert("E002", "佐藤花子", "", "CARD2", 0, "pw");
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            Assert.Equal(2, Count("SELECT COUNT(*) FROM t_user"));
        }

        [Fact]
        public void EmployeeSelectUpdateAndDelete()
        {
            db.InsertAggSetting("標準", "name", "'標準'");
            db.EmployeeInsert("E001", "山田太郎", "yamada@example.jp", "CARD1", 1, "pw");
            db.EmployeeInsert("E002", "佐藤花子", "", "CARD2", 0, "pw");

            var all = db.EmployeeSelect();
            // E001 in group 1 shows the group name 標準. E002 in group 0 has no group, so its name
            // is empty.
            Assert.Equal(new[] { "E001 山田太郎 CARD1 標準", "E002 佐藤花子 CARD2 " }, all.Select(e => e.EmpCode + " " + e.EmpName + " " + e.EmpCard + " " + e.EmpAggName));

            var one = db.EmployeeOneSelect("E001", "山田太郎");
            Assert.Equal(new object[] { "yamada@example.jp", "pw", "CARD1", 1, "標準" }, new object[] { one.Mail, one.Pass, one.Card, one.AggNum, one.AggGrp });

            // Code and name match by substring, and both filters must hold, so E002 with 山田 finds
            // nothing; an empty filter matches any row.
            Assert.Equal(new[] { "E002" }, db.UserEmployeeSelect("002", "").Select(e => e.EmpCode));
            Assert.Equal(new[] { "E001" }, db.UserEmployeeSelect("", "山田").Select(e => e.EmpCode));
            Assert.Empty(db.UserEmployeeSelect("E002", "山田"));
            Assert.Equal(new[] { "E002" }, db.UserEmployeeSelect("E00", "子").Select(e => e.EmpCode));

            // Taking CARD1, which E001 still holds, is refused. The next update, keyed by code,
            // changes name, mail, card, group and password.
            db.EmployeeUpdate("E002", "佐藤花子", "", "CARD1", 0, "pw");
            Assert.Equal((int)DBControler.Status.UpFal, db.status);
            db.EmployeeUpdate("E002", "鈴木花子", "hanako@example.jp", "CARD3", 1, "new");
            Assert.Equal((int)DBControler.Status.UpSuc, db.status);
            one = db.EmployeeOneSelect("E002", "鈴木花子");
            Assert.Equal(new object[] { "hanako@example.jp", "new", "CARD3", 1 }, new object[] { one.Mail, one.Pass, one.Card, one.AggNum });

            db.EmployeeDelete("E001", "山田太郎");
            Assert.Equal(new[] { "E002" }, db.EmployeeSelect().Select(e => e.EmpCode));
            // After E001 is deleted, its card CARD1 no longer resolves to a user, while E002's new
            // CARD3 does.
            db.SelId("CARD3");
            Assert.NotNull(db.userId);
            db.SelId("CARD1");
            Assert.Null(db.userId);
        }
    }
}
