/*
 * Exception carrying a location string alongside its message, with a helper that shows both in a
 * Windows Forms error box.
 */
using System;
using System.Windows.Forms;


namespace com.Dorravo.Leams.Util
{
    public class ExceptionEx : Exception
    {
        protected String _where;
        protected String _message;

        public ExceptionEx(String where, String message)
            : base(message)
        {

            _where = where;

            _message = message;
        }

        public String GetWhere() { return _where; }
        public String GetMessage() { return _message; }

        public void MessageBox(IWin32Window owner)
        {
            // The location becomes the box title and the message its text, with a single OK
            // button.
            System.Windows.Forms.MessageBox.Show(
                owner,
                GetMessage(),
                GetWhere(),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    };
}
