/*
 * Checks that the main window opens with the root feed node, and that its bounds, splitter width
 * and collapsed sidebar are saved to the settings file on close and come back when the window is
 * opened again.
 */
using System.IO;
using Xunit;

namespace WizzRSS.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheWindowOpensAndItsSettingsComeBackAtTheNextStart()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                Assert.Equal("Wizz RSS", w.FeedTree.Nodes[0].Text);
                w.SetBounds(40, 50, 700, 500);
                Ui.Get<System.Windows.Forms.SplitContainer>(w, "splitContainer1").SplitterDistance = 220;
                // The toggle should collapse the first splitter panel, so the reopened window is
                // checked for both the saved flag and the panel state.
                Ui.Click(w, "ToggleButton");
                Ui.Close(w);
                Assert.True(File.Exists("WizzRSSSettings.xml"));

                w = Ui.Open();
                Assert.Equal(new System.Drawing.Rectangle(40, 50, 700, 500), w.Bounds);
                Assert.Equal(220, WizzRSS.settings.sidebarWidth);
                Assert.True(WizzRSS.settings.sidebarHidden);
                Assert.True(Ui.Get<System.Windows.Forms.SplitContainer>(w, "splitContainer1").Panel1Collapsed);
            });
        }
    }
}
