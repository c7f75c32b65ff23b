using System;

namespace LorreTec.CommonClassLibrary
{
    public class EnumEx
    {
        /// <summary>
        /// True when value matches any name in enumType, ignoring case; numeric strings never
        /// match.
        /// </summary>
        public static bool Existent(Type enumType, string value)
        {
            bool exists = false;
            string[] names = Enum.GetNames(enumType);
            foreach (string str in names)
            {
                // A null value throws here; ToLower follows the current culture.
                if (str.ToLower().Equals(value.ToLower()))
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
    }
}
