using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// The values are explicit; SAMPLE_NO is 0, so a default-initialised value is SAMPLE_NO.
    /// </summary>
    public enum WelbeViaSample
    {
        SAMPLE_NO = 0,
        SAMPLE_YES = 1
    }
}
