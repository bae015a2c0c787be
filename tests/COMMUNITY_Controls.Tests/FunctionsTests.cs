/*
 * xUnit tests for Functions: one checks that characters not allowed in file names become
 * underscores, and the others check that ConvertUriToLocal rewrites pack site-of-origin URIs to
 * local backslash paths only when the library itself sits under a Themes folder. The last test
 * copies the assembly into a temporary themed folder and calls the method on that copy by
 * reflection, then deletes the folder.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace COMMUNITY_Controls.Tests
{
    public class FunctionsTests
    {
        [Fact]
        public void ScrubInvalidCharactersFromString_ReplacesFileNameCharacters()
        {
            // Each of : / " < | > * ? ' \ becomes an underscore, while spaces, the hyphen and the
            // dot stay, so <A|B>*?'s\X becomes _A_B____s_X.
            Assert.Equal("Nintendo_ Game_Boy _Color_ _A_B____s_X-1.0",
                Functions.ScrubInvalidCharactersFromString("Nintendo: Game/Boy \"Color\" <A|B>*?'s\\X-1.0"));
        }

        [Fact]
        public void ConvertUriToLocal_LeavesUriUnchangedOutsideThemesFolder()
        {
            // The test's own copy of the library does not lie under a \Themes\ folder.
            const string packUri = "pack://siteoforigin:,,,/Themes/Default/Images/Mario.png";
            Assert.Equal(packUri, Functions.ConvertUriToLocal(packUri));
            // A plain path with no pack prefix is also returned as given.
            Assert.Equal("C:/Media/Mario.png", Functions.ConvertUriToLocal("C:/Media/Mario.png"));
        }

        /// <summary>
        /// The second case shows the prefix is matched regardless of case; a null tail means the
        /// URI is expected back unchanged.
        /// </summary>
        [Theory]
        [InlineData("pack://siteoforigin:,,,/Themes/Default/Images/Mario.png", "/Themes/Default/Images/Mario.png")]
        [InlineData("PACK://SiteOfOrigin:,,,/Images/Platforms/NES", "/Images/Platforms/NES")]
        [InlineData("pack://siteoforigin:,,,/Videos/Intro.mp4", "/Videos/Intro.mp4")]
        [InlineData("pack://siteoforigin:,,,/Sounds/Click.wav", null)]
        [InlineData("file:///Themes/Default/Mario.png", null)]
        public void ConvertUriToLocal_MapsPackUriUnderThemesFolder(string uri, string tail)
        {
            // On Linux a backslash is part of a folder name, so "Front\Themes\Default" is one
            // folder whose name holds the \THEMES\ the conversion looks for.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string themed = Path.Combine(root, "Front\\Themes\\Default");
            Directory.CreateDirectory(themed);
            try
            {
                string copy = Path.Combine(themed, "COMMUNITY_Controls.dll");
                // Loading the copy with LoadFile gives an assembly whose location lies inside the
                // themed folder, which typeof(Functions) would not.
                File.Copy(typeof(Functions).Assembly.Location, copy);
                MethodInfo convert = Assembly.LoadFile(copy)
                    .GetType("COMMUNITY_Controls.Functions")
                    .GetMethod("ConvertUriToLocal");

                // With root /tmp/abc, the first case expects
                // \tmp\abc\Front\Themes\Default\Images\Mario.png.
                string expected = tail == null ? uri : (root + "/Front" + tail).Replace("/", "\\");
                Assert.Equal(expected, convert.Invoke(null, new object[] { uri }));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
