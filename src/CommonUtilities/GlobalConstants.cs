using System;

namespace Mellelix.CommonUtilities
{
    public static class GlobalConstants
    {
        // Stored in date columns to mark a date that is not set.
        public static readonly DateTime MinimumDate = new DateTime(1900, 1, 1);
        public static readonly DateTime MaximumDate = new DateTime(9999, 12, 31);
    }
}
