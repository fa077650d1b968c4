/*
 * Record for one user on the local friend list; Json.NET uses these public field names as JSON
 * keys.
 */
using System;

namespace AlnoRo.Util
{
    public class friend
    {
        public string UserId;
        public DateTime Added;
    }
}
