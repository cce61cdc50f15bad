using System;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace Game.Remote
{
    public static class HashtableExtensions
    {
        /// <summary>
        /// The value of key as a number, or 0 where there is none.
        /// </summary>
        public static int ToInt(this Hashtable hash, string key)
        {
            return hash[key] == null ? 0 : Convert.ToInt32(hash[key], CultureInfo.InvariantCulture);
        }

        public static string ToStr(this Hashtable hash, string key, string defaultValue = "")
        {
            return hash[key] == null ? defaultValue : Convert.ToString(hash[key], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The items of a list of the answer as an array of T.
        /// </summary>
        public static T[] ToArrayAs<T>(this object list)
        {
            return ((IEnumerable)list).OfType<T>().ToArray();
        }
    }
}
