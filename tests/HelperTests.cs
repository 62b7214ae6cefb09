/*
 * Tests three helpers. The first checks the MongoDB connection string that DbInfo builds: it
 * carries the user and password once Uid and Pwd are set, and it is empty when DbType is MySQL.
 * The second checks that NumHelper.GetDouble falls back to a default, and that IsBetween keeps the
 * edges for numbers but not for strings. The third checks that ServiceHelper.RunCommand reports
 * success and failure and returns a message.
 */
using Jalvotia.DAL;
using Jalvotia.Helper;
using System.Threading.Tasks;
using Xunit;

namespace Jalvotia.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ConnectionStringHasCredentialsOnlyWithUidAndIsEmptyForOtherTypes()
        {
            var info = new DbInfo { Source = "localhost", Port = 27017, DbName = "fancan", DbType = DbType.MongoDB };
            Assert.Equal("mongodb://localhost:27017/fancan?connectTimeoutMS=5000;connect=direct;slaveok=true;safe=true", info.ConnectionString);
            info.Uid = "u";
            info.Pwd = "p";
            Assert.Equal("mongodb://u:p@localhost:27017/fancan?connectTimeoutMS=5000;connect=direct;slaveok=true;safe=true", info.ConnectionString);
            info.DbType = DbType.MySQL;
            Assert.Equal("", info.ConnectionString);
        }

        [Fact]
        public void NumbersParseLenientlyAndRangesKeepTheirEdges()
        {
            Assert.Equal(2.5, NumHelper.GetDouble("2.5"));
            // Text that is not a number, or null, gives the second argument back, here 5 and 3.
            Assert.Equal(5, NumHelper.GetDouble("abc", 5));
            Assert.Equal(3, NumHelper.GetDouble(null, 3));
            // Doubles keep both edges, so 1 and 5 pass and 5.1 fails, while strings lose both: "b"
            // is not between "a" and "b", and "a" is not between "a" and "c".
            Assert.True(5.0.IsBetween(1, 5));
            Assert.True(1.0.IsBetween(1, 5));
            Assert.False(5.1.IsBetween(1, 5));
            Assert.True("b".IsBetween("a", "c"));
            Assert.False("b".IsBetween("a", "b"));
            Assert.False("a".IsBetween("a", "c"));
        }

        [Fact]
        public async Task RunCommandFailsOnStandardErrorOrAMissingProgram()
        {
            string msg;
            // Runs through "sh", so the test needs a Unix shell on the path; output on standard
            // output alone gives true and an empty message.
            Assert.True(ServiceHelper.RunCommand("sh", "-c \"echo ok\"", out msg));
            Assert.Equal("", msg);
            // Text written to standard error makes the call return false, with that text, plus a
            // line end, as the message.
            Assert.False(ServiceHelper.RunCommand("sh", "-c \"echo oops >&2\"", out msg));
            Assert.Equal("oops", msg.Trim());
            Assert.False(ServiceHelper.RunCommand("no-such-program-here", "", out msg));
            Assert.NotEqual("", msg);
            // Output that outgrows the pipe's buffer must not stop the command from ending.
            var big = Task.Run(() => ServiceHelper.RunCommand("sh", "-c \"seq 100000\"", out _));
            // WhenAny gives back the command's task only if it ends within ten seconds; otherwise
            // the delay wins and Assert.Same fails instead of the test hanging.
            Assert.Same(big, await Task.WhenAny(big, Task.Delay(10000)));
            Assert.True(await big);
        }
    }
}
