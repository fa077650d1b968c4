using App.Core;

namespace App.Menu
{
    public static class oq
    {
        public static void ehm(PagedMenu menu)
        {
        }
    }
}
