/*
 * Plain data record holding a world visit's date, name and ids plus a user's date, name and id.
 */
using System;

namespace AlnoRo.Util
{
    public class UserJoin
    {
        public DateTime worldDate;
        public string worldName;
        public string worldId;
        public string instId;
        public DateTime userDate;
        public string userName;
        public string userId;
    }
}
