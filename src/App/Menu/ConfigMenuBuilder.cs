using App.Core;

namespace App.Menu
{
    public static class ConfigMenuBuilder
    {
        public static void Build(PagedMenu menu)
        {
        }
    }
}
