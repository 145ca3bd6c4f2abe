/************************************************************
 * 语言切换类
 ************************************************************/
using System;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;


namespace com.Dorravo.Leams.Util
{
    public class LanguageOperation
    {

        /**
        * 获取语言资源管理
        * @param resource
        * @param formType
        * @return
        */
        public static ResourceManager GetResourceManager(String resource, Type formType)
        {

            // Looks up resources by base name in the assembly that defines formType, not in the
            // calling assembly.
            return new ResourceManager(resource, Assembly.GetAssembly(formType));
        }

        /**
	 * 根据语言资源包，配置窗口，菜单的语言通用
	 * @param lang
	 * @param form
	 * @param formType
	 */
        public static void SetLang(String lang, Form form, Type formType)
        {

            // The culture is set first because ApplyResources reads the current thread's UI
            // culture; an unknown culture name makes CultureInfo throw here.
            Thread.CurrentThread.CurrentUICulture =
        new CultureInfo(lang);
            // With a null form only the thread culture changes.
            if (form != null)
            {

                ComponentResourceManager resources = new ComponentResourceManager(
                        formType);

                // "$this" is the resource key for the form's own properties such as its title;
                // children are matched by their Name.
                resources.ApplyResources(form, "$this");
                AppLang(form, resources);
            }

        }

        private static void AppLang(Control control, ComponentResourceManager resources)
        {
           
          // Menu items are not in Controls, so a MenuStrip's items are walked separately; its
          // Controls are still visited below.
          if(control is MenuStrip) 
          {
              resources.ApplyResources(control, control.Name);
                MenuStrip menu = (MenuStrip)control;

                if (menu.Items.Count > 0)
                {

                    foreach (ToolStripItem item in menu.Items)
                    {
                        // Items that are not ToolStripMenuItem, such as separators, become null
                        // and are skipped by the overload's null check.
                        AppLang(item as ToolStripMenuItem, resources);
                    }
                }
          }
            foreach (Control child in control.Controls)
            {
                resources.ApplyResources(child, child.Name);
                AppLang(child, resources);
            }
        }

        private static void AppLang(ToolStripMenuItem item, ComponentResourceManager resources)
        {

            if (item != null)
            {
                resources.ApplyResources(item, item.Name);

                if (item.DropDownItems.Count > 0)
                {

                    foreach (ToolStripItem child in item.DropDownItems)
                    {
                        AppLang(child as ToolStripMenuItem, resources);
                    }
                }
            }
        }
    }
}
