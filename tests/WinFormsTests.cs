/*
 * Tests the WinForms parts of the utility library: switching a form's language at run time, and
 * the message box shown for an ExceptionEx. Both tests need a display to run.
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using com.Dorravo.Leams.Util;
using Xunit;

namespace Leams.Tests
{
    /// <summary>
    /// Util 的 WinForms 部分（需要 X 显示，.ci/run 以 xvfb-run 运行）
    /// </summary>
    public class WinFormsTests
    {
        [Fact]
        public void LanguageSwitchAppliesTheResourcesOfTheCultureToTheFormItsControlsAndMenus()
        {
            // The thread's UI culture is saved here and put back in finally, so the language
            // switches cannot affect later tests on this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                using (LoginForm form = new LoginForm())
                {
                    // Switching to zh-CN and then to en-US on the same form shows that texts are
                    // replaced each time, not only on the first load.
                    LanguageOperation.SetLang("zh-CN", form, typeof(LoginForm));
                    Assert.Equal("登录", form.Text);
                    Assert.Equal("确定", form.Controls["okButton"].Text);
                    Assert.Equal("文件", ((MenuStrip)form.Controls["menu"]).Items[0].Text);

                    LanguageOperation.SetLang("en-US", form, typeof(LoginForm));
                    Assert.Equal("Login", form.Text);
                    Assert.Equal("OK", form.Controls["okButton"].Text);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ExceptionExShowsItsMessageInABoxTitledWhereItHappened()
        {
            string caption = null;
            // The box blocks the call, so a timer is started before it; its tick runs while the
            // box is open, records the title of the first open form and closes it so the call can
            // return.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                timer.Stop();
                foreach (Form box in Application.OpenForms)
                {
                    caption = box.Text;
                    box.Close();
                    break;
                }
            };
            timer.Start();
            new ExceptionEx("CommonDbHelper.Query", "连接数据库失败").MessageBox(null);
            Assert.Equal("CommonDbHelper.Query", caption);
        }
    }
}
