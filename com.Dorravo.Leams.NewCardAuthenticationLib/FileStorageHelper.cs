/*
 * Keeps configuration values, a queue of cached byte blocks and the language setting in one XML
 * file whose path is DataStorageHepler.fileString. The file must already contain Root/Config,
 * Root/Caches and Root/Language; a missing section makes the method throw instead of creating it.
 * Each method loads the whole document, reads or edits one section, and on a write saves the whole
 * document back. Binary values are kept as Base64 text in attributes. The methods that touch the
 * file all lock the shared __obj, so their loads and saves do not interleave across threads of
 * this process.
 */
using System;
using System.Xml;

using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// 文件私有的
    /// </summary>
    public class FileStorageHelper
    {
        /// <summary>
        /// One lock object shared by the file methods, because each one performs a full
        /// read-modify-write of the same file.
        /// </summary>
        private static Object __obj = new Object();

        /// <summary>
        /// 保存参数信息。
        /// </summary>
        /// <param name="ConfigName">配置项名称。</param>
        /// <param name="ConfigContent">配置项内容。</param>
        /// <returns>返回保存的结果，true表保存成功。</returns>
        public static bool SetConfig(string ConfigName, byte[] ConfigContent)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A null XmlResolver stops the loader from fetching external DTDs or entities
                    // referenced by the file; every method below sets it the same way.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    // The path is relative to the document node, so Root must be the document
                    // element and Config a direct child of it.
                    XmlNode root = xmlDoc.SelectSingleNode("Root/Config");
                    if (root == null)
                        throw new ExceptionEx("FileStorageHelper.SetConfig", "无根节点");

                    // ConfigName serves both as an XPath expression and as an element name, so it
                    // must be a valid XML name: LogonStatus_LogonStatus works, while a name
                    // containing a space would throw.
                    XmlNode node = root.SelectSingleNode(ConfigName);
                    // An existing element is overwritten, so each name holds a single value,
                    // matching the update-or-insert of the database back end.
                    if (node != null)
                    {
                        ((XmlElement)node).SetAttribute("ConfigContent", Convert.ToBase64String(ConfigContent));
                    }
                    else
                    {
                        XmlElement nodeChild = xmlDoc.CreateElement(ConfigName);
                        nodeChild.SetAttribute("ConfigContent", Convert.ToBase64String(ConfigContent));
                        root.AppendChild(nodeChild);
                    }
                    // Save rewrites the whole file, and true is returned only after it completes.
                    xmlDoc.Save(DataStorageHepler.fileString);
                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 获取参数信息。
        /// </summary>
        /// <param name="ConfigName">参数关键字。</param>
        /// <returns>查询的参数结果,null表没有该参数值。</returns>
        public static object GetConfig(string ConfigName)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode root = xmlDoc.SelectSingleNode("Root/Config");
                    if (root == null)
                        throw new ExceptionEx("FileStorageHelper.GetConfig", "无根节点");

                    XmlNode node = root.SelectSingleNode(ConfigName);
                    if (node != null)
                    {
                        string conf = ((XmlElement)node).GetAttribute("ConfigContent");
                        // An element without the attribute gives an empty string from
                        // GetAttribute, which decodes to an empty byte array rather than null.
                        return Convert.FromBase64String(conf);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 保存记录在本机的缓存的数据。
        /// </summary>
        /// <param name="CmdBuffer">数据。</param>
        /// <returns>返回保存的结果，true表保存成功。</returns>
        public static bool SetCache(byte[] CmdBuffer)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode root = xmlDoc.SelectSingleNode("Root/Caches");
                    if (root == null)
                        throw new ExceptionEx("FileStorageHelper.SetCache", "无根节点");

                    // New Cache elements are always appended at the end, so document order is
                    // queue order with the oldest entry first.
                    XmlElement nodeChild = xmlDoc.CreateElement("Cache");
                    nodeChild.SetAttribute("CacheData", Convert.ToBase64String(CmdBuffer));
                    root.AppendChild(nodeChild);

                    xmlDoc.Save(DataStorageHepler.fileString);
                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 获取记录在本机的缓存的数据
        /// </summary>
        /// <returns>返回读取的数据。</returns>
        public static object GetCache()
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode root = xmlDoc.SelectSingleNode("Root/Caches");
                    if (root == null)
                        throw new ExceptionEx("FileStorageHelper.GetCache", "无根节点");

                    // SelectSingleNode returns the first Cache child in document order, the oldest
                    // entry, and leaves it in place.
                    XmlNode cache = root.SelectSingleNode("Cache");
                    if (cache != null)
                    {
                        string data = ((XmlElement)cache).GetAttribute("CacheData");
                        return Convert.FromBase64String(data);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 删除记录在本机中的第一条缓存数据。
        /// </summary>
        /// <returns>返回删除数量1或0。</returns>
        public static int DeleteFirstCacheBlock()
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode root = xmlDoc.SelectSingleNode("Root/Caches");
                    if (root == null)
                        throw new ExceptionEx("FileStorageHelper.DeleteFirstCacheBlock", "无根节点");

                    XmlNode cache = root.SelectSingleNode("Cache");
                    if (cache != null)
                    {
                        // Only the first entry is removed, and the file is written only when
                        // something changed; an empty queue returns 0 without saving.
                        root.RemoveChild(cache);
                        xmlDoc.Save(DataStorageHepler.fileString);
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public static void ClearOfflineRecord()
        {
        }

        public static bool CheckAuthorization(uint card, SystemTime startTime, SystemTime endTime)
        {
            return false;
        }

        public static bool CheckAuthorization(ref uint card, string label, string password, SystemTime startTime, SystemTime endTime)
        {
            return false;
        }

        public static bool AddOfflineRecord(uint card, string userName, SystemTime startTime, SystemTime endTime, uint flag)
        {
            return true;
        }

        public static bool AddOfflineRecord(uint card, string userName, string label, string password, SystemTime startTime, SystemTime endTime, uint flag)
        {
            return true;
        }

        public static bool DeleteOfflineRecord(uint card, uint flag)
        {
            return true;
        }

        public static void ClearExpireOfflineRecord(SystemTime expireTime)
        {
        }

        /// <summary>
        /// 保存语言配置配置项。
        /// </summary>
        /// <param name="langType">使用中的语言类型。</param>
        /// <returns>true表成功，false表失败。</returns>
        public static bool SetLanguage(LanguageType langType)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode root = xmlDoc.SelectSingleNode("Root/Language");
                    if (root == null)
                        throw new ExceptionEx("FileStorageHelper.SetLanguage", "无根节点");

                    // A single Lang element is kept and updated in place when present.
                    XmlNode node = root.SelectSingleNode("Lang");
                    if (node != null)
                    {
                        ((XmlElement)node).InnerText = langType.ToName();
                    }
                    else
                    {
                        XmlElement nodeChild = xmlDoc.CreateElement("Lang");
                        nodeChild.InnerText = langType.ToName();
                        root.AppendChild(nodeChild);
                    }
                    xmlDoc.Save(DataStorageHepler.fileString);
                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 获取语言配置配置项。
        /// </summary>
        /// <returns>null表失败。</returns>
        public static string GetLanguage()
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode root = xmlDoc.SelectSingleNode("Root/Language");
                    if (root == null)
                        throw new ExceptionEx("FileStorageHelper.GetLanguage", "无根节点");

                    XmlNode node = root.SelectSingleNode("Lang");
                    if (node != null)
                    {
                        // An empty Lang element returns an empty string; only a missing element
                        // gives null.
                        return ((XmlElement)node).InnerText;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
