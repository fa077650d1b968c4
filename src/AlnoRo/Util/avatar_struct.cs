/*
 * Record for one favourite avatar; Json.NET uses these public field names as JSON keys.
 */
namespace AlnoRo.Util
{
    public class avatar_struct
    {
        public string avatar_name;
        public string avatar_ident;
        public string avatar_preview;
    }
}
