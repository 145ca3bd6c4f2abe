/*
 * Two sample flag values: 0 for no, 1 for yes.
 */
namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public enum WelbeViaSample
    {
        SAMPLE_NO = 0,
        SAMPLE_YES = 1
    }
}
