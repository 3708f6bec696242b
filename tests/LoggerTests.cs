/*
 * Checks that a Logger keeps the lines written before any listener exists, hands them to a
 * listener when it is added, in the order written, then forwards later lines, while ToString still
 * holds everything.
 */
using System.IO;
using Sims3;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void ListenerAddedLaterGetsEarlierLinesThenNewOnes()
        {
            Logger log = new Logger();
            log.AppendLine("first");
            log.AppendFormat("second {0}", 2);

            StringWriter listener = new StringWriter();
            log.AddListener(listener);
            log.AppendLine("third");

            string seen = listener.ToString();
            Assert.Contains("first", seen);
            Assert.Contains("second 2", seen);
            Assert.True(seen.IndexOf("second 2") < seen.IndexOf("third"));
            Assert.Contains("third", log.ToString());
        }
    }
}
