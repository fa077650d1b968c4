using App.Core;

namespace App.Menu
{
    public static class HelpMenu
    {
        public static void BuildHelpMenu(PagedMenu menu)
        {
        }
    }
}
