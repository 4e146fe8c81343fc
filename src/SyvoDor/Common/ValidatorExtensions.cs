using System.Text.RegularExpressions;

namespace SyvoDor.Common
{
    public static class ValidatorExtensions
    {
        /// <summary>
        /// One "@" with a name before it and a domain with a dot after it, and no white space.
        /// </summary>
        public static bool IsValidEmailAddress(this string address)
        {
            return Regex.IsMatch(address, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
