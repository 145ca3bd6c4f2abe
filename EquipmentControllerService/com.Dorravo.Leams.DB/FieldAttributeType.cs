/*
 * Declares the three field attribute kinds: COLUMN, PARAM and COMMAND.
 */
namespace com.Dorravo.Leams.DB
{
    public enum FieldAttributeType
    {
        COLUMN,
        PARAM,
        COMMAND
    }
}
