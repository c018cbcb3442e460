/*
 * Checks tier assignment and event counting against a database refilled by Db.Fresh. With
 * thresholds of 1000, 500 and 0, a member at 1200 points gets tier 1 and one at 600 gets tier 2.
 * Running Updata again leaves the tier unchanged. Updata on an unknown member must not create a
 * row. XiuGaiEventZD raises zhuangtai by one per call, while an id that matches no event changes
 * nothing.
 */
using CRMSystem.huiyuan;
using CRMSystem.main;
using Xunit;

namespace CRMSystem.Tests
{
    public class HuiYuanTests
    {
        [Fact]
        public void DengJiGivesHighestTierReachedAndKeepsIt()
        {
            Db.Fresh("insert into dengji(ID,name,jifen) values (1,'Gold',1000),(2,'Silver',500),(3,'Bronze',0);"
                + "insert into userdata(ID,name,jifen) values (1001,'张三',1200),(1002,'李四',600);");
            new UpdataDJ().Updata("1001");
            Assert.Equal("1", Db.Query("select dengji from userdata where ID=1001"));
            new UpdataDJ().Updata("1001");
            Assert.Equal("1", Db.Query("select dengji from userdata where ID=1001"));
            new UpdataDJ().Updata("1002");
            Assert.Equal("2", Db.Query("select dengji from userdata where ID=1002"));

            new UpdataDJ().Updata("999");
            Assert.Equal(0L, Db.Query("select count(*) from userdata where ID=999"));
        }

        [Fact]
        public void EventCountsEachFiring()
        {
            Db.Fresh("insert into add_event(ID,name) values (7,'生日')");
            new SysEvent().XiuGaiEventZD("7");
            Assert.Equal("1", Db.Query("select zhuangtai from add_event"));
            new SysEvent().XiuGaiEventZD("7");
            Assert.Equal("2", Db.Query("select zhuangtai from add_event"));
            new SysEvent().XiuGaiEventZD("x");
            Assert.Equal("2", Db.Query("select zhuangtai from add_event"));
        }
    }
}
