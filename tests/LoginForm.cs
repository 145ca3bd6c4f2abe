/*
 * Builds a form with a named menu strip, one named menu item and a named button; none is given
 * Text, so captions must be applied afterwards, matched by control name.
 */
using System.Windows.Forms;

namespace Leams.Tests
{
    /// <summary>
    /// 语言切换用的窗体：文字来自 LoginForm.resx（英文）与 LoginForm.zh-CN.resx
    /// </summary>
    public class LoginForm : Form
    {
        public LoginForm()
        {
            MenuStrip menu = new MenuStrip();
            menu.Name = "menu";
            ToolStripMenuItem fileMenuItem = new ToolStripMenuItem();
            fileMenuItem.Name = "fileMenuItem";
            menu.Items.Add(fileMenuItem);
            Button okButton = new Button();
            okButton.Name = "okButton";
            Controls.Add(menu);
            Controls.Add(okButton);
        }
    }
}
