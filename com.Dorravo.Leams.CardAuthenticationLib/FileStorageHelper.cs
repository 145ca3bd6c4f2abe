/*
 * Implements the XML-file backend: each call takes one static lock, loads the whole document from
 * DataStorageHepler.fileString, then reads or edits a single node, and writes save the file again.
 * Configuration blobs are Base64 attributes on children of Root/Config named after each config.
 * The command cache is a first-in-first-out list of Cache elements under Root/Caches. The language
 * is the text of Root/Language/Lang. A missing section node raises ExceptionEx, and whatever is
 * thrown inside the lock is rethrown to the caller.
 */
using System;
using System.Xml;
using com.Dorravo.Leams.DataStruct;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 文件存储操作
    /// 包括配置、缓存、离线记录的读写
    /// </summary>
    public class FileStorageHelper
    {
        /// <summary>
        /// One lock shared by all methods serialises the load-modify-save cycles inside this
        /// process, so two writers here cannot each load the file and overwrite the other's change;
        /// other processes do not take it.
        /// </summary>
        private static object __obj = new object();
        #region 配置、缓存操作
        public static bool SetConfig(string ConfigName, byte[] ConfigContent)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external entities or DTD
                    // references.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    // The Root/Config section must already exist; it is never created here.
                    XmlNode cfgRootNode = xmlDoc.SelectSingleNode("Root/Config");
                    if (cfgRootNode == null)
                    {
                        throw new ExceptionEx("FileStorageHelper.SetConfig", "无根节点");
                    }
                    // ConfigName is used as an XPath expression and as an element name, so it must
                    // be a valid XML name.
                    XmlNode node = cfgRootNode.SelectSingleNode(ConfigName);
                    // An existing entry is overwritten in place, so each name holds one value.
                    if (node != null)
                    {
                        ((XmlElement)node).SetAttribute("ConfigContent", Convert.ToBase64String(ConfigContent));
                    }
                    else
                    {
                        XmlElement xmlElem = xmlDoc.CreateElement(ConfigName);
                        xmlElem.SetAttribute("ConfigContent", Convert.ToBase64String(ConfigContent));
                        cfgRootNode.AppendChild(xmlElem);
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

        public static object GetConfig(string ConfigName)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode cfgRootNode = xmlDoc.SelectSingleNode("Root/Config");
                    if (cfgRootNode == null)
                    {
                        throw new ExceptionEx("FileStorageHelper.GetConfig", "无根节点");
                    }
                    XmlNode node = cfgRootNode.SelectSingleNode(ConfigName);
                    if (node != null)
                    {
                        // Returns a byte[] typed as object; null means no entry, while an entry
                        // lacking the attribute yields an empty array because GetAttribute returns
                        // an empty string.
                        return Convert.FromBase64String(((XmlElement)node).GetAttribute("ConfigContent"));
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public static bool SetCache(byte[] CmdBuffer)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode cfgRootNode = xmlDoc.SelectSingleNode("Root/Caches");
                    if (cfgRootNode == null)
                    {
                        throw new ExceptionEx("FileStorageHelper.SetCache", "无根节点");
                    }
                    // New blocks are appended at the end, and GetCache and DeleteFirstCacheBlock
                    // work on the first Cache child, so blocks come out in the order they went in.
                    // Example: after SetCache(A) and then SetCache(B), GetCache returns A until
                    // DeleteFirstCacheBlock removes it, then it returns B.
                    XmlElement xmlElem = xmlDoc.CreateElement("Cache");
                    xmlElem.SetAttribute("CacheData", Convert.ToBase64String(CmdBuffer));
                    cfgRootNode.AppendChild(xmlElem);

                    xmlDoc.Save(DataStorageHepler.fileString);
                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public static object GetCache()
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode cfgRootNode = xmlDoc.SelectSingleNode("Root/Caches");
                    if (cfgRootNode == null)
                    {
                        throw new ExceptionEx("FileStorageHelper.GetCache", "无根节点");
                    }
                    // Reads without removing; the caller must call DeleteFirstCacheBlock to move
                    // on to the next block.
                    XmlNode node = cfgRootNode.SelectSingleNode("Cache");
                    if (node != null)
                    {
                        return Convert.FromBase64String(((XmlElement)node).GetAttribute("CacheData"));
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public static int DeleteFirstCacheBlock()
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode cfgRootNode = xmlDoc.SelectSingleNode("Root/Caches");
                    if (cfgRootNode == null)
                    {
                        throw new ExceptionEx("FileStorageHelper.DeleteFirstCacheBlock", "无根节点");
                    }
                    // Returns the number of blocks removed, 1 or 0, and saves the file only when
                    // one was removed.
                    XmlNode node = cfgRootNode.SelectSingleNode("Cache");
                    if (node != null)
                    {
                        cfgRootNode.RemoveChild(node);
                        xmlDoc.Save(DataStorageHepler.fileString);
                        return 1;
                    }
                    return 0;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        #endregion

        #region 离线记录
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

        public static bool AddOfflineRecord(uint card, string userName,
            SystemTime startTime, SystemTime endTime, uint flag)
        {
            return true;
        }
        public static bool AddOfflineRecord(uint card, string userName, string label, string password, 
            SystemTime startTime, SystemTime endTime, uint flag)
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
        #endregion

        #region 语言
        public static bool SetLanguage(LanguageType langType)
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    // Root/Language must exist; only the Lang child inside it is created on
                    // demand.
                    XmlNode cfgRootNode = xmlDoc.SelectSingleNode("Root/Language");
                    if (cfgRootNode == null)
                    {
                        throw new ExceptionEx("FileStorageHelper.SetLanguage", "无根节点");
                    }
                    XmlNode node = cfgRootNode.SelectSingleNode("Lang");
                    // Stores the culture name from ToName, so an enum value without a name is
                    // saved as an empty string.
                    if (node != null)
                    {
                        ((XmlElement)node).InnerText = LanguageTypeExtend.ToName(langType);
                    }
                    else
                    {
                        XmlElement xmlElem = xmlDoc.CreateElement("Lang");
                        xmlElem.InnerText = LanguageTypeExtend.ToName(langType);
                        cfgRootNode.AppendChild(xmlElem);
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

        public static string GetLanguage()
        {
            lock (__obj)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(DataStorageHepler.fileString);

                    XmlNode cfgRootNode = xmlDoc.SelectSingleNode("Root/Language");
                    if (cfgRootNode == null)
                    {
                        throw new ExceptionEx("FileStorageHelper.GetLanguage", "无根节点");
                    }
                    XmlNode node = cfgRootNode.SelectSingleNode("Lang");
                    if (node != null)
                    {
                        // Returns the stored text as is; LanguageTypeExtend.ToEnum maps anything
                        // it does not recognise to zh_CN.
                        return ((XmlElement)node).InnerText;
                    }
                    // Null when Lang has not been written yet.
                    return null;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        #endregion
    }
}
