using App.Core;

namespace App.Menu
{
    public static class om
    {
        public static void egy(PagedMenu menu)
        {
        }
    }
}
