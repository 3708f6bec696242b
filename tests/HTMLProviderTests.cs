/*
 * Checks that the credits page can be read from its local path and that its text comes out with
 * the page's markup and title line stripped.
 */
using System.IO;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public class HTMLProviderTests
    {
        [Fact]
        public void CreditsPageShipsWithTheProgramAndReadsAsText()
        {
            string path = HTMLProvider.GetLocalPagePath(HTMLProvider.Context.kCredits);
            string text = HTMLProvider.GetPageText(File.ReadAllText(path));

            Assert.StartsWith("World Builder\r\n", text);
            Assert.DoesNotContain("<", text);
            Assert.DoesNotContain("- Credits", text);
        }
    }
}
