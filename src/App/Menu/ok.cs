using App.Core;

namespace App.Menu
{
    public static class ok
    {
        public static void efc(PagedMenu menu)
        {
        }
    }
}
