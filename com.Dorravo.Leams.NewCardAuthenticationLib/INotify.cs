/*
 * Contract with a single parameterless callback that implementers run when notified.
 */
namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public interface INotify
    {
        void Notify();
    }
}
