using App.Core;

namespace App.Menu
{
    public static class MenuActions
    {
        public static void BuildMenu(PagedMenu menu)
        {
        }
    }
}
