/*
 * Base class for XML config files. Load() parses the file with XmlDocument and passes the root
 * element to the subclass's ParseXml. Save() asks BuildXml for the body and writes it as UTF-8
 * after an XML declaration. Each method catches any exception, reports it through DisplayErrorText
 * (which logs by default) and returns false. Save() locks on the instance so that two saves cannot
 * interleave; Load() takes no lock.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace com.Dorravo.Leams.Util
{
    /// <summary>
    /// XML配置文件基类：Load() 读入并交给 ParseXml，Save() 写出 BuildXml 构造的XML串
    /// </summary>
    public abstract class XmlConfig
    {
        protected String _filename;

        public XmlConfig(String filename)
        {
            _filename = filename;
        }

        public bool Load()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(_filename);
                // An exception thrown inside the subclass's ParseXml also lands in the catch and
                // makes Load return false.
                ParseXml(doc.DocumentElement);
                return true;
            }
            catch (Exception e)
            {
                DisplayErrorText(String.Format("XmlConfig.Load({0}) - {1}", _filename, e.Message));
                return false;
            }
        }

        public bool Save()
        {
            lock (this)
            {
                try
                {
                    StringBuilder xml;
                    BuildXml(out xml);
                    // BuildXml supplies only the elements, because the declaration is added here.
                    // WriteAllText with Encoding.UTF8 writes a byte-order mark first.
                    File.WriteAllText(_filename, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + xml.ToString(), Encoding.UTF8);
                    return true;
                }
                catch (Exception e)
                {
                    DisplayErrorText(String.Format("XmlConfig.Save({0}) - {1}", _filename, e.Message));
                    return false;
                }
            }
        }

        protected abstract void ParseXml(XmlNode n);

        protected abstract void BuildXml(out StringBuilder xml);

        protected virtual void DisplayErrorText(String errMsg)
        {
            Output.OutputLog(errMsg);
        }
    }
}
