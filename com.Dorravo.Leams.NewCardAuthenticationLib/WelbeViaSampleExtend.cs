/*
 * Turns a WelbeViaSample value into a Chinese or English label saying whether a sample must be
 * sent; any other value falls past the switch to the empty-string return.
 */
namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// WelbeVia的送样方式扩展
    /// </summary>
    public static class WelbeViaSampleExtend
    {
        public static string ToCnString(this WelbeViaSample sample)
        {
            switch (sample)
            {
                case WelbeViaSample.SAMPLE_NO:
                    {
                        return "不需要送样";
                    }
                case WelbeViaSample.SAMPLE_YES:
                    {
                        return "需要送样";
                    }
            }
            return "";
        }

        /// <summary>
        /// The two methods must gain a case together when WelbeViaSample grows, or the new value
        /// shows as an empty label in one language.
        /// </summary>
        public static string ToEnString(this WelbeViaSample sample)
        {
            switch (sample)
            {
                case WelbeViaSample.SAMPLE_NO:
                    {
                        return "No";
                    }
                case WelbeViaSample.SAMPLE_YES:
                    {
                        return "Yes";
                    }
            }
            return "";
        }
    }
}
