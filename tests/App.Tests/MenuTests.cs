// Jobs of the menu shell: the launcher opens the mod's main menu with its entries, caption and page
// counter; sub-menus open and their back buttons return; a switch flips its state.
using Xunit;

namespace App.Tests
{
    public class MenuTests
    {
        [Fact]
        public void LauncherOpensMainMenuAndSubMenusReturn()
        {
            string output = new HostSession().Run(
                "click Mod Menu v1.0.0", "show",
                "click Toggles", "show", "click Next page", "show", "click Back", "show",
                "click Settings", "show", "click Mirror", "show", "click Back", "show");
            string main = HostSession.After(output, "click Mod Menu v1.0.0\n> show");
            Assert.Contains("page ShortcutMenu_5_-1\n", main);
            Assert.Contains("button: Toggles", main);
            Assert.Contains("button: Save All", main);
            string toggles = HostSession.After(output, "click Toggles\n> show");
            Assert.Contains("Page 1 / 6", toggles);
            Assert.Contains("Page 2 / 6", HostSession.After(output, "click Next page\n> show"));
            Assert.Contains("button: Toggles", HostSession.After(output, "click Back\n> show"));
            Assert.Contains("text: Settings", HostSession.After(output, "click Settings\n> show"));
            Assert.Contains("slider: ", HostSession.After(output, "click Mirror\n> show"));
        }

        [Fact]
        public void SwitchFlipsStateWhenClicked()
        {
            string output = new HostSession().Run(
                "click Mod Menu v1.0.0", "click Toggles", "show", "click Head Light ON", "show", "click Head Light OFF", "show");
            Assert.Contains("switch [off]: Head Light ON", HostSession.After(output, "click Toggles\n> show"));
            Assert.Contains("switch [on]: Head Light ON", HostSession.After(output, "click Head Light ON\n> show"));
            Assert.Contains("switch [off]: Head Light ON", HostSession.After(output, "click Head Light OFF\n> show"));
        }
    }
}
