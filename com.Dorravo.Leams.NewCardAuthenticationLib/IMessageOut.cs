/*
 * Contract for any object that accepts a text message for output.
 */
namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public interface IMessageOut
    {
        void MessageOut(string msg);
    }
}
