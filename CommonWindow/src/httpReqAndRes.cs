/*
 * Builds XML request bodies for listing a catalog, uploading one file and downloading one content
 * item. It posts them over HTTP without blocking and turns the XML replies into tree nodes, list
 * view rows or string arrays. A caller builds an XmlDocument with one of the get* methods and
 * passes it to httpReq. httpReq posts it and later delivers the reply text to the first
 * constructor callback, or error text to the second. The caller then hands that text to a
 * transRtn* method. The static paging fields are read when a listing request is built and written
 * when a listing reply is parsed into the list view. m_error holds the last failure message.
 */
using System;
using CommonWindow.XMLData;
using System.Xml;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using System.IO;
using System.Text;

namespace CommonWindow
{
    /// <summary>
    /// Callbacks, the pending body, m_error, m_filter and m_isViewFolder are kept per instance. The
    /// paging fields are static, so every instance shares one current page and one set of counts.
    /// </summary>
    class httpReqAndRes
    {
        /// <summary>
        /// One-based page number, with 200 entries per page. _getTreetoXml reads it to compute
        /// startNumber and endNumber, so set it before building the listing request.
        /// </summary>
        public static int m_currentPage = 1;
        /// <summary>
        /// Set by transRtnXmlAndDraw2ListView to nodeCount / 200 rounded up. It is never left at 0:
        /// an empty catalog counts as one page.
        /// </summary>
        public static int m_totalPage = 0;
        /// <summary>
        /// Folder and file row counts from the last transRtnXmlAndDraw2ListView call, taken from
        /// the length attributes of catalogList and contentList. Both are reset to 0 early in each
        /// parse.
        /// </summary>
        public static int m_currentFolderCount   = 0;
        public static int m_currentFileCount     = 0;
        /// <summary>
        /// nodeCount of the last listing reply, covering all pages rather than only the rows shown.
        /// </summary>
        public static int m_totalCount = 0;
        /// <summary>
        /// Icon indices into the list view's image list. The values must follow the order of the
        /// images there.
        /// </summary>
        public const int FOLDER = 0;
        public const int WORD = 1;
        public const int PPT = 2;
        public const int EXCEL = 3;
        public const int TXT = 4;
        public const int CSV = 5;
        public const int ODS = 6;
        public const int SXC = 7;
        public const int ODP = 8;
        public const int ODT = 9;
        public const int RTF = 10;
        /// <summary>
        /// Fallback icon for file suffixes the list view does not recognise.
        /// </summary>
        public const int NONE = 11;
        public const int PDF = 12;
        public const int ZIP = 13;
        public const int JPG = 14;
        public const int BMP = 15;
        public const int PNG = 16;
        public const int GIF = 17;
        public const int APK = 18;
        public const int XML = 19;
        public const int JAVA = 20;
        public const int HTML = 21;
        public const int EML = 22;
        public const int SWF = 23;
        public const int MP3 = 24;
        public const int WAV = 25;
        public const int MOV = 26;
        public const int RM = 27;
        public const int RBMA = 28;
        public const int FLV = 29;
        public const int MP4 = 30;
        /// <summary>
        /// Read only by the one-argument getTreetoXml overload.
        /// </summary>
        public String m_filter = "";
        /// <summary>
        /// Message for the last failure, set by the parsing methods, httpReq and
        /// processHttpResponse. It is not cleared on success, so read it only after a false return
        /// or an error callback.
        /// </summary>
        public String m_error = "";
        /// <summary>
        /// When true, both draw methods skip the contentList, so only folders are shown.
        /// </summary>
        public bool m_isViewFolder ;
        public byte m_flag;
        /// <summary>
        /// Receives the full response body text from processHttpResponse.
        /// </summary>
        private System.Action<String> m_callback;
        /// <summary>
        /// Receives error text when writing the request or reading the response fails.
        /// </summary>
        private System.Action<String> m_ctrlcallback;
        public httpReqAndRes(System.Action<String> callback, System.Action<String> ctrlcallback)
        {
            m_callback = callback;
            m_ctrlcallback = ctrlcallback;
        }

        /// <summary>
        /// The request goes out with filterType "0" and an empty suffix. _getTreetoXml therefore
        /// adds no contentSuffix element to it.
        /// </summary>
        public XmlDocument getTreetoXml(String catalogID)
        {
            String suffix = "";
            if (m_filter.Equals("word") || m_filter.Equals("word2003"))
            {
                  suffix = "doc|docx|dotx|docm|dotm";
            }
            else if (m_filter.Equals("excel") || m_filter.Equals("excel2003"))
            {
                  suffix = "xls|xlsx|xltx|xlsm|xltm|xlam|xlsb|xslt";
            }
            else if (m_filter.Equals("powerpoint") || m_filter.Equals("powerpoint2003"))
            {
                suffix = "ppt|pptx|potx|ppsx|ppam|pptm|ppam|pptm";
            }
            suffix = "";
            return _getTreetoXml(catalogID, "0", suffix);
        }


        public XmlDocument getTreetoXml(String catalogID, String filter)
        {
            return _getTreetoXml(catalogID, filter);
        }

        /// <summary>
        /// A non-empty contentSuffix, written pipe-separated like "doc|docx", becomes a
        /// contentSuffix element in the request.
        /// </summary>
        public XmlDocument getTreetoXml(String catalogID, String filter, String contentSuffix)
        {
            return _getTreetoXml(catalogID, filter, contentSuffix);
        }

        public XmlDocument _getTreetoXml(String catalogID, String filter)
        {
            return _getTreetoXml(catalogID, filter, "");
        }

        /// <summary>
        /// Builds the getDisk listing body. Sort and type fields are fixed; the caller supplies
        /// only the catalog, the filter and the optional suffix, and m_currentPage decides the
        /// range.
        /// </summary>
        public XmlDocument _getTreetoXml(String catalogID, String filter, String contentSuffix)
        {
            XmlDocument xmldoc = new XmlDocument();
            // User info is read again on every call; userInfo.info.user fills the MSISDN element.
            UserInfo userInfo = UserInfoTools.readFile();
            // The declaration node is created but not appended. The InnerXml that
            // GetRequestStreamCallback sends therefore starts at the root element.
            xmldoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootElement = xmldoc.CreateElement("getDisk");
           
            XmlElement xmlelem = xmldoc.CreateElement("MSISDN");
            xmlelem.InnerText = userInfo.info.user;
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("catalogID");
            xmlelem.InnerText = catalogID;
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("filterType");
            xmlelem.InnerText = filter;
            rootElement.AppendChild(xmlelem);


            // catalogSortType, contentType, contentSortType, sortDirection and catalogType are
            // sent as fixed literals in every listing built here.
            xmlelem = xmldoc.CreateElement("catalogSortType");
            xmlelem.InnerText = "1";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("contentType");
            xmlelem.InnerText = "0";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("contentSortType");
            xmlelem.InnerText = "2";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("sortDirection");
            xmlelem.InnerText = "0";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("startNumber");
            // Page size is 200. For example, m_currentPage 1 gives startNumber 1 and endNumber
            // 200, and m_currentPage 3 gives 401 and 600.
            xmlelem.InnerText = ((m_currentPage - 1) * 200 + 1).ToString();
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("endNumber");
            xmlelem.InnerText = ((m_currentPage - 1) * 200 + 200).ToString();
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("catalogType");
            xmlelem.InnerText = "-1";
            rootElement.AppendChild(xmlelem);

            // An empty suffix leaves the element out entirely rather than sending it empty.
            if (!contentSuffix.Equals(""))
            {
                xmlelem = xmldoc.CreateElement("contentSuffix");
                xmlelem.InnerText = contentSuffix;
                rootElement.AppendChild(xmlelem);
            }

            xmldoc.AppendChild(rootElement);
            return xmldoc;
        }
        
        /// <summary>
        /// Builds a single-file upload request for the file at fullpath, to be placed in catalogID.
        /// The file must exist: FileInfo.Length throws FileNotFoundException for a missing file,
        /// and the digest is computed from the same path.
        /// </summary>
        public XmlDocument getTreetoXmlUp(String catalogID, String fullpath)
        {
            XmlDocument xmldoc = new XmlDocument();
            UserInfo userInfo = UserInfoTools.readFile();
            xmldoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootElement = xmldoc.CreateElement("pcUploadFileRequest");

            // The owner is the same stored user that listing and download requests use.
            XmlElement xmlelem = xmldoc.CreateElement("ownerMSISDN");
            xmlelem.InnerText = userInfo.info.user;
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("fileCount");
            xmlelem.InnerText = "1";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("totalSize");
            // totalSize and contentSize both come from this one FileInfo, which fits fileCount
            // "1".
            FileInfo info = new FileInfo(fullpath);
            xmlelem.InnerText = info.Length.ToString();

            rootElement.AppendChild(xmlelem);
            // The list element carries length="1" and holds exactly one uploadContentInfo. xmlelem
            // is then reused for that entry's children, while xmlcontent keeps the entry itself.
            xmlelem = xmldoc.CreateElement("uploadContentList");
            xmlelem.SetAttribute("length", "1");
            rootElement.AppendChild(xmlelem);
            
            XmlElement xmlcontent;
            xmlcontent = xmldoc.CreateElement("uploadContentInfo");
            xmlelem.AppendChild(xmlcontent);

            xmlelem = xmldoc.CreateElement("contentName");
            xmlelem.InnerText = info.Name;
            
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("contentSize");
            xmlelem.InnerText = info.Length.ToString();
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("contentDesc");
            xmlelem.InnerText = "文件";
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("contentTAGList");
            xmlelem.InnerText = "11";
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("comlexFlag");
            xmlelem.InnerText = "0";
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("comlexCID");
            xmlelem.InnerText = "";
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("resCID");
            xmlelem.SetAttribute("length", "0");
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("digest");
            // The digest comes from CommonEncode.getMD5Hash called with the path.
            String md5 = CommonEncode.getMD5Hash(fullpath);
            xmlelem.InnerText = md5;
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("updateContentID");
            xmlelem.InnerText = "";
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("fileEtag");
            xmlelem.InnerText = "";
            xmlcontent.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("fileVersion");
            xmlelem.InnerText = "-1";
            xmlcontent.AppendChild(xmlelem);

            // From here on, elements go back onto the root, after the content list.
            xmlelem = xmldoc.CreateElement("newCatalogName");
            xmlelem.InnerText = "";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("parentCatalogID");
            xmlelem.InnerText = catalogID;
            rootElement.AppendChild(xmlelem);

            // operation "0" and an empty newCatalogName are constants. Among the root fields, only
            // parentCatalogID depends on the caller.
            xmlelem = xmldoc.CreateElement("operation");
            xmlelem.InnerText = "0";
            rootElement.AppendChild(xmlelem);
            xmldoc.AppendChild(rootElement);
            
            return xmldoc;
        }
        /// <summary>
        ///  建立下载请求的XML
        /// </summary>
        public XmlDocument getDownLoadXml(String contentID)
        {
            // Only MSISDN and contentID carry values. appName, OwnerMSISDN and entryShareCatalogID
            // are sent as empty elements.
            XmlDocument xmldoc = new XmlDocument();
            UserInfo userInfo = UserInfoTools.readFile();
            xmldoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootElement = xmldoc.CreateElement("downloadRequest");

            XmlElement xmlelem = xmldoc.CreateElement("appName");
            xmlelem.InnerText = "";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("MSISDN");
            xmlelem.InnerText = userInfo.info.user;
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("contentID");
            xmlelem.InnerText = contentID ;
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("OwnerMSISDN");
            xmlelem.InnerText = "";
            rootElement.AppendChild(xmlelem);

            xmlelem = xmldoc.CreateElement("entryShareCatalogID");
            xmlelem.InnerText = "";
            rootElement.AppendChild(xmlelem);

            xmldoc.AppendChild(rootElement);
            return xmldoc;
        }

        /// <summary>
        /// Parses a download reply. rtn has two slots, but only rtn[0] is set: the text of
        /// result/String on success, or "200000401" or "9438" for those result codes, and null
        /// otherwise. A null rtn[0] therefore comes both from other failure codes and from a
        /// success reply without a String element. There is no exception handling here, so invalid
        /// XML or a missing result root throws to the caller.
        /// </summary>
        public String[] transRtnXmlAndDown(String strXml)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(strXml);
            String[] rtn = new String[2];
            // Selecting "result" from the document node finds the root only when the root element
            // is named result; otherwise root is null and the next line throws.
            XmlElement root = (XmlElement)xmldoc.SelectSingleNode("result");
            if (!root.GetAttribute("resultCode").Equals("0"))
            {
                if (root.GetAttribute("resultCode").Equals("200000401"))
                {
                    // Only this code also sets m_error. For 9438 the code is returned while
                    // m_error is left unchanged.
                    m_error =  "用户鉴权失败，请重新登录:";
                    rtn[0] = "200000401";
                }
                else if (root.GetAttribute("resultCode").Equals("9438"))
                {
                    rtn[0] = "9438";
                }
                return rtn;
            }

            root = (XmlElement)xmldoc.SelectSingleNode("result/String");
            if (root == null)
            {
                rtn[0] =  null;
                return rtn;
            }
            else
            {
                rtn[0] = root.InnerText;
                return rtn;
            }
        }

        /// <summary>
        /// Parses an upload reply into four slots: [0] uploadTaskID, [1] redirectionUrl, [2] the
        /// first contentID and [3] the first isNeedUpload under newContentIDList. On failure rtn[0]
        /// holds a code and m_error a message, and codes not listed pass through unchanged. Slots
        /// whose elements are absent stay null. Exceptions are not caught here.
        /// </summary>
        public String[] transRtnXmltoUp(String strXml)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(strXml);
            String[] rtn = new String[4];
            XmlElement roots = (XmlElement)xmldoc.SelectSingleNode("result");
            if (!roots.GetAttribute("resultCode").Equals("0"))
            {
                if (roots.GetAttribute("resultCode").Equals("200000401"))
                {
                    m_error = "用户鉴权失败，请重新登录:";
                    rtn[0] = "200000401";
                }
                else if (roots.GetAttribute("resultCode").Equals("9404"))
                {
                    m_error = "上传目录不存在";
                    rtn[0] = "-1";
                }
                else if (roots.GetAttribute("resultCode").Equals("200000400"))
                {
                    m_error = "上传文件大小不能为0";
                    rtn[0] = "200000400";
                }
                else if (roots.GetAttribute("resultCode").Equals("9470"))
                {
                    m_error = "文件名包含敏感词！";
                    rtn[0] = "200000400";
                }
                else
                {
                    m_error = "上传失败，请重试";
                    rtn[0] = roots.GetAttribute("resultCode");
                }
                return rtn;
            }
            // A success code without uploadResult is reported as "-1" with m_error left unchanged.
            roots = (XmlElement)xmldoc.SelectSingleNode("result/uploadResult");
            if (roots == null)
            {
                rtn[0] = "-1";
                return rtn;
            }

            roots = (XmlElement)xmldoc.SelectSingleNode("/result/uploadResult");
            if (roots != null)
            {
                XmlNodeList list = roots.ChildNodes;
                // Each child is cast to XmlElement, so a text node directly under uploadResult
                // throws InvalidCastException.
                foreach (XmlNode node in list)
                {
                    XmlElement x = (XmlElement)node;
                    if (x.Name == "uploadTaskID")
                    {
                        rtn[0] = x.InnerText;
                    }
                    else if (x.Name == "redirectionUrl")
                    {
                        rtn[1] = x.InnerText;
                    }
                    else if (x.Name == "newContentIDList")
                    {
                        // Only the first contentID and isNeedUpload are taken. If either is
                        // absent, indexing the empty node list yields null and reading InnerText
                        // throws.
                        rtn[2] = x.GetElementsByTagName("contentID")[0].InnerText;
                        rtn[3] = x.GetElementsByTagName("isNeedUpload")[0].InnerText;
                    }
                }
            }
            return rtn;
        }


        /// <summary>
        /// Adds children under tnThis from a listing reply: matching files first (unless
        /// m_isViewFolder), then every catalog as a folder node. Nodes are appended; tnThis is not
        /// cleared. It returns false with m_error set on a nonzero result code, a missing
        /// getDiskResult or any exception, and nodes added before an exception remain. A nodeCount
        /// of "0" adds nothing and returns true.
        /// </summary>
        public bool transRtnXmlAndDraw(String strXml, TreeNode tnThis, String viewFlag)
        {
            // tnThis must carry a TreeNodeTag. Otherwise tag is null and the parentID check throws
            // before the try block begins.
            TreeNodeTag tag = tnThis.Tag as TreeNodeTag;
          
            if (tag.parentID != null)
            {
                tag.parentID.Trim();
            }
            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.LoadXml(strXml);
                XmlElement roots = (XmlElement)xmldoc.SelectSingleNode("result");
                if (!roots.GetAttribute("resultCode").Equals("0"))
                {
                    if (roots.GetAttribute("resultCode").Equals("200000401"))
                    {
                        m_error = "用户鉴权失败，请重新登录:";
                    }
                    return false;
                }
                roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult");
                if (xmldoc.SelectSingleNode("/result/getDiskResult") == null)
                {
                    m_error = "返回结果错误";
                    return false;
                }
                roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult/nodeCount");
                // nodeCount must be present. If it is absent, roots is null and the resulting
                // exception is reported by the catch as a network failure.
                if (!roots.InnerText.Equals("0"))
                {
                    
                    // Files are handled before folders, so in the tree they appear above the
                    // folders that come from the same reply.
                    roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult/contentList");
                    if (roots != null && roots.GetAttribute("length") != "0" && !m_isViewFolder)
                    {
                        XmlNodeList content = xmldoc.SelectNodes("/result/getDiskResult/contentList/contentInfo");
                        foreach (XmlNode node in content)
                        {
                            TreeNode tn = null;
                            XmlElement xmlroot = (XmlElement)node;
                            String suffix = "";
                            XmlNodeList contentChild = node.ChildNodes;
                            // A fresh tag is created per file; from here on the variable no longer
                            // refers to tnThis's tag.
                            tag = new TreeNodeTag();
                            tag.isFolder = false;
                            foreach (XmlNode child in contentChild)
                            {
                                XmlElement item = (XmlElement)child;
                                if (item.Name == "contentID")
                                {
                                    tag.ID = item.InnerText;
                                }
                                else if (item.Name == "contentName")
                                {
                                    // The node is created when contentName is read, so contentName
                                    // must come before contentSuffix in each contentInfo.
                                    // Otherwise tn is null at the ImageIndex assignments and the
                                    // whole call fails. The tag is attached by reference, so a
                                    // contentID read later still ends up on the node.
                                    tn = new TreeNode(item.InnerText, 4, 4);
                                    tn.Tag = tag;
                                }
                                else if (item.Name == "parentCatalogId")
                                {
                                    // A new tag starts with parentID null, so the first
                                    // parentCatalogId element in the entry wins.
                                    if (tag.parentID == null)
                                    {
                                        tag.parentID = item.InnerText;
                                    }
                                }
                                else if (item.Name == "contentSuffix")
                                {
                                    // Lowercasing lets "DOCX" match. It also rewrites the element
                                    // text inside the loaded document.
                                    item.InnerText = item.InnerText.ToLower();
                                    // A suffix in this family becomes "word2003" only when
                                    // viewFlag asks for it, and "word" otherwise. The tree uses
                                    // image 3 here, not the list view's WORD constant.
                                    if (item.InnerText.Equals("doc") || item.InnerText.Equals("docx") || item.InnerText.Equals("dotx") || item.InnerText.Equals("docm") || item.InnerText.Equals("dotm"))
                                    {
                                        if (viewFlag != null && viewFlag.Equals("word2003"))
                                        {
                                            suffix = "word2003";
                                        }
                                        else
                                        {
                                            suffix = "word";
                                        }

                                        tn.ImageIndex = 3;
                                        tn.SelectedImageIndex = 3;
                                    }
                                    else if (item.InnerText.Equals("ppt") || item.InnerText.Equals("pptx") || item.InnerText.Equals("potx") || item.InnerText.Equals("ppsx") || item.InnerText.Equals("ppam") || item.InnerText.Equals("pptm") || item.InnerText.Equals("ppam") || item.InnerText.Equals("pptm"))
                                    {
                                        if (viewFlag != null && viewFlag.Equals("powerpoint2003"))
                                        {
                                            suffix = "powerpoint2003";
                                        }
                                        else
                                        {
                                            suffix = "powerpoint";
                                        }

                                        tn.ImageIndex = 2;
                                        tn.SelectedImageIndex = 2;

                                    }
                                    else if (item.InnerText.Equals("xls") || item.InnerText.Equals("xlsx") || item.InnerText.Equals("xltx") || item.InnerText.Equals("xlsm") || item.InnerText.Equals("xltm") || item.InnerText.Equals("xlam") || item.InnerText.Equals("xlsb") || item.InnerText.Equals("xslt"))
                                    {
                                        if (viewFlag != null && viewFlag.Equals("excel2003"))
                                        {
                                            suffix = "excel2003";
                                        }
                                        else
                                        {
                                            suffix = "excel";
                                        }

                                        tn.ImageIndex = 1;
                                        tn.SelectedImageIndex = 1;

                                    }
                                }
                            }
                            // A file is added only when its family string equals viewFlag exactly.
                            // For example, viewFlag "excel2003" with suffix "xlsx" yields
                            // "excel2003", so the file is added; with viewFlag "word" the same
                            // file yields "excel" and is skipped. A null viewFlag or an unlisted
                            // suffix adds no file.
                            if (suffix.Equals(viewFlag) && !suffix.Equals(""))
                            {
                                tnThis.Nodes.Add(tn);
                            }
                        }
                    
                    }

                    roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult/catalogList");
                    if (roots != null && roots.GetAttribute("length") != "0")
                    {
                        XmlNodeList catalog = xmldoc.SelectNodes("/result/getDiskResult/catalogList/catalogInfo");
                        foreach (XmlNode node in catalog)
                        {
                            tag = new TreeNodeTag();
                            tag.isFolder = true;
                            TreeNode tn = null;
                            XmlElement xmlroot = (XmlElement)node;
                            XmlNodeList catalogChild = node.ChildNodes;

                            foreach (XmlNode child in catalogChild)
                            {
                                tag.update = false;
                                XmlElement item = (XmlElement)child;
                                if (item.Name == "catalogID")
                                {
                                    tag.ID = item.InnerText;

                                }

                                if (item.Name == "catalogName")
                                {
                                    // Folder nodes use image 0. The tag is shared by reference, so
                                    // a catalogID that comes after catalogName still reaches the
                                    // node.
                                    tn = new TreeNode(item.InnerText, 0, 0);
                                    tn.Tag = tag;
                                }
                                else if (item.Name == "parentCatalogId")
                                {
                                    if (tag.parentID == null)
                                    {
                                        tag.parentID = item.InnerText;
                                    }
                                }

                            }
                            // The empty child node lets the TreeView show the folder as expandable
                            // before its contents are fetched. A catalogInfo without catalogName
                            // leaves tn null here, and the call fails into the catch.
                            tnThis.Nodes.Add(tn);
                            tn.Nodes.Add(new TreeNode());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, from XML parsing or otherwise, is reported with the same network
                // message.
                m_error = "网络连接出现异常..";
                return false;
            }
            return true;
        }


        /// <summary>
        /// Fills folderViewCtrl with one row per catalog, then one row per file unless
        /// m_isViewFolder is set. Each row has name, size and update time columns and a TreeNodeTag
        /// in Tag. It also updates the static paging and count fields. Rows are appended without
        /// clearing the control. Failure returns false with m_error set, and rows added before an
        /// exception stay.
        /// </summary>
        public bool transRtnXmlAndDraw2ListView(String strXml, ListView folderViewCtrl, String viewFlag)
        {
            TreeNodeTag tag = folderViewCtrl.Tag as TreeNodeTag;
            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.LoadXml(strXml);
                XmlElement roots = (XmlElement)xmldoc.SelectSingleNode("result");
                if (!roots.GetAttribute("resultCode").Equals("0"))
                {
                    if (roots.GetAttribute("resultCode").Equals("200000401"))
                    {
                        m_error = "用户鉴权失败，请重新登录:";
                    }
                    else if (roots.GetAttribute("resultCode").Equals("9101"))
                    {
                        m_error = "您所请求文件夹已不存在！";
                    }
                    else
                    {
                        m_error = "获取文件失败！";
                    }
                    return false;
                }
                roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult");
                if (xmldoc.SelectSingleNode("/result/getDiskResult") == null)
                {
                    m_error = "返回结果错误";
                    return false;
                }

                roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult/nodeCount");
                // For example, nodeCount "450" gives 450 / 200 = 2.25, rounded up to 3 pages,
                // while "0" gives 0 and is raised to 1 below. A non-numeric nodeCount throws, and
                // the catch reports it as a network failure.
                m_totalPage = (int)(Math.Ceiling(double.Parse(roots.InnerText) / 200));
                m_totalCount = int.Parse(roots.InnerText);
                if (m_totalPage == 0)
                {
                    m_totalPage = 1;
                }
                m_currentFileCount = 0;
                m_currentFolderCount = 0;
                // A nodeCount of "0" leaves both current counts at 0 and adds no rows, but still
                // returns true.
                if (!roots.InnerText.Equals("0"))
                {
                    roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult/catalogList");
                    if (roots != null && roots.GetAttribute("length") != "0")
                    {
                        // The count comes from the length attribute, not from the number of
                        // catalogInfo elements actually read.
                        m_currentFolderCount = int.Parse(roots.GetAttribute("length"));
                        XmlNodeList catalog = xmldoc.SelectNodes("/result/getDiskResult/catalogList/catalogInfo");
                        foreach (XmlNode node in catalog)
                        {
                            tag = new TreeNodeTag();
                            tag.isFolder = true;
                            ListViewItem item = null;
                            XmlElement xmlroot = (XmlElement)node;
                            XmlNodeList catalogChild = node.ChildNodes;
                            String catalogName = "";
                            String updateTime = "";
                            foreach (XmlNode child in catalogChild)
                            {
                                tag.update = false;
                                XmlElement ele = (XmlElement)child;
                                if (ele.Name == "catalogID")
                                {
                                    tag.ID = ele.InnerText;
                                }

                                if (ele.Name == "catalogName")
                                {
                                    catalogName = ele.InnerText;
                                }
                                else if (ele.Name == "parentCatalogId")
                                {
                                    if (tag.parentID == null)
                                    {
                                        tag.parentID = ele.InnerText;
                                    }
                                }
                                else if (ele.Name == "updateTime")
                                {
                                    updateTime = ele.InnerText;
                                }

                            }

                            // Folder rows show ".." in the size column, and also in the time
                            // column when updateTime is absent.
                            String[] temp = new String[3];
                            temp[0] = catalogName;
                            temp[1] = "..";
                            if (!updateTime.Equals(""))
                            {
                                // updateTime must be exactly in yyyyMMddHHmmss form, for example
                                // 14 digits. It is shown as yyyy/MM/dd HH:mm with the seconds
                                // dropped. Any other form throws FormatException, failing the
                                // whole call.
                                DateTime date = DateTime.ParseExact(updateTime, "yyyyMMddHHmmss", null); 
                                temp[2] = String.Format("{0:yyyy/MM/dd HH:mm}", date);
                            }
                            else
                            {
                                temp[2] = "..";
                            }
                            item = new ListViewItem(temp);
                            item.Tag = tag;
                            // FOLDER is image 0 in the list view's image list.
                            item.ImageIndex = FOLDER;
                            folderViewCtrl.Items.Add(item);
                        }
                    }
                    // Files follow folders in the list. When m_isViewFolder is set they are
                    // skipped and m_currentFileCount stays 0.
                    roots = (XmlElement)xmldoc.SelectSingleNode("/result/getDiskResult/contentList");
                    if (roots != null && roots.GetAttribute("length") != "0" && !m_isViewFolder)
                    {
                        m_currentFileCount = int.Parse(roots.GetAttribute("length"));
                        XmlNodeList content = xmldoc.SelectNodes("/result/getDiskResult/contentList/contentInfo");
                        foreach (XmlNode node in content)
                        {
                            ListViewItem item = null;
                            // The value stays -1 when a contentInfo has no contentSuffix element,
                            // which leaves the row without an icon.
                            int imageIndex = -1;
                            String contentName = "";
                            String size = "";
                            String updateTime = "";                          
                            XmlElement xmlroot = (XmlElement)node;
                            XmlNodeList contentChild = node.ChildNodes;
                            tag = new TreeNodeTag();
                            tag.isFolder = false;
                            foreach (XmlNode child in contentChild)
                            {
                                XmlElement ele = (XmlElement)child;
                                if (ele.Name == "contentID")
                                {
                                    tag.ID = ele.InnerText;
                                }
                                else if (ele.Name == "contentName")
                                {
                                    contentName = ele.InnerText;
                                }
                                else if (ele.Name == "contentSize")
                                {
                                    size = ele.InnerText;
                                }
                                else if (ele.Name == "updateTime")
                                {
                                    updateTime = ele.InnerText;
                                }
                                else if (ele.Name == "parentCatalogId")
                                {
                                    if (tag.parentID == null)
                                    {
                                        tag.parentID = ele.InnerText;
                                    }
                                }
                                else if (ele.Name == "contentSuffix")
                                {
                                    // Matching is case-insensitive through ToLower. "rar" shares
                                    // the ZIP icon, and unlisted suffixes get NONE.
                                    String suffix = ele.InnerText.ToLower();
                                    if (suffix.Equals("doc") || suffix.Equals("docx") || suffix.Equals("dotx") || suffix.Equals("docm") || suffix.Equals("dotm"))
                                    {
                                        imageIndex = WORD;
                                    }
                                    else if (suffix.Equals("ppt") || suffix.Equals("pptx") || suffix.Equals("potx") || suffix.Equals("ppsx") || suffix.Equals("ppam") || suffix.Equals("pptm") || suffix.Equals("ppam") || suffix.Equals("pptm"))
                                    {
                                        imageIndex = PPT;
                                    }
                                    else if (suffix.Equals("xls") || suffix.Equals("xlsx") || suffix.Equals("xltx") || suffix.Equals("xlsm") || suffix.Equals("xltm") || suffix.Equals("xlam") || suffix.Equals("xlsb") || suffix.Equals("xslt"))
                                    {
                                        imageIndex = EXCEL;
                                    }
                                    else
                                    {
                                        if (suffix.Equals("pdf"))
                                        {
                                            imageIndex = PDF;
                                        }
                                        else if (suffix.Equals("txt"))
                                        {
                                            imageIndex = TXT;
                                        }
                                        else if (suffix.Equals("zip") || suffix.Equals("rar"))
                                        {
                                            imageIndex = ZIP;
                                        }
                                        else if (suffix.Equals("jpg"))
                                        {
                                            imageIndex = JPG;
                                        }
                                        else if (suffix.Equals("bmp"))
                                        {
                                            imageIndex = BMP;
                                        }
                                        else if (suffix.Equals("png"))
                                        {
                                            imageIndex = PNG;
                                        }
                                        else if (suffix.Equals("gif"))
                                        {
                                            imageIndex = GIF;
                                        }
                                        else if (suffix.Equals("apk"))
                                        {
                                            imageIndex = APK;
                                        }
                                        else if (suffix.Equals("xml"))
                                        {
                                            imageIndex = XML;
                                        }
                                        else if (suffix.Equals("java"))
                                        {
                                            imageIndex = JAVA;
                                        }
                                        else if (suffix.Equals("html"))
                                        {
                                            imageIndex = HTML;
                                        }
                                        else if (suffix.Equals("eml"))
                                        {
                                            imageIndex = EML;
                                        }
                                        else if (suffix.Equals("swf"))
                                        {
                                            imageIndex = SWF;
                                        }
                                        else if (suffix.Equals("mp3"))
                                        {
                                            imageIndex = MP3;
                                        }
                                        else if (suffix.Equals("wav"))
                                        {
                                            imageIndex = WAV;
                                        }
                                        else if (suffix.Equals("mov"))
                                        {
                                            imageIndex = MOV;
                                        }
                                        else if (suffix.Equals("rm"))
                                        {
                                            imageIndex = RM;
                                        }
                                        else if (suffix.Equals("rbma"))
                                        {
                                            imageIndex = RBMA;
                                        }
                                        else if (suffix.Equals("flv"))
                                        {
                                            imageIndex = FLV;
                                        }
                                        else if (suffix.Equals("mp4"))
                                        {
                                            imageIndex = MP4;
                                        }
                                        else
                                        {
                                            imageIndex = NONE;
                                        }
                                    }
                                }
                            }
                            String[] temp = new String[3];
                            temp[0] = contentName;
                            if (!size.Equals(""))
                            {
                                // contentSize is treated as bytes and formatted by getCapacity.
                                // For example, "3145728" is 3072 K, which is at least 1000, so it
                                // is divided again to 3 and shown as "3.00M".
                                double fileSize = double.Parse(size);
                                temp[1] = getCapacity(fileSize);
                            }
                            else
                            {
                                temp[1] = "";
                            }
                            if (!updateTime.Equals(""))
                            {
                                DateTime date = DateTime.ParseExact(updateTime, "yyyyMMddHHmmss", null);
                                temp[2] = String.Format("{0:yyyy/MM/dd HH:mm}", date);
                            }
                            else
                            {
                                // Files without updateTime get an empty time column, whereas
                                // folders get "..".
                                temp[2] = "";
                            }
                            item = new ListViewItem(temp);
                            item.Tag = tag;
                            item.ImageIndex = imageIndex;
                            folderViewCtrl.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_error = "网络连接出现异常...";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Formats a byte count. Examples: 999 gives "999B"; 1000 gives "0.98K"; 51200 gives
        /// "50.00K"; 204800 gives "200K"; 2097152 gives "2.00M". From 100 MB up the result is in
        /// G, so 200 MB gives "0.20G". Decimal separators follow the current culture.
        /// </summary>
        public String getCapacity(double size)
        {
            String str = size.ToString();
            if (size < 1000)
            {
                str = String.Format("{0:0}B", size);
            }
            else
            {
                size = size / 1024;
                if (size < 100)
                {
                    str = String.Format("{0:0.00}K", size);
                }
                else if (size < 1000)
                {
                    // For example, 512000 bytes is exactly 500 K, which falls in this band and is
                    // shown as "500K" with no decimals.
                    str = String.Format("{0:0}K", size);
                }
                else
                {
                    size = size / 1024;
                    if (size < 100)
                    {
                        str = String.Format("{0:0.00}M", size);
                    }
                    else
                    {
                        // This branch divides by 1024 once more. For example, 157286400 bytes is
                        // 150 M, and 150 / 1024 is about 0.146, shown as "0.15G".
                        str = String.Format("{0:0.00}G", size / 1024);
                    }
                }
            }
            return str;
        }

        static ManualResetEvent allDone = new ManualResetEvent(false);
        /// <summary>
        /// Registered as a run-once wait of 4000 ms on each asynchronous handle. If the handle is
        /// not signalled in time, the request is aborted, and the pending End call in the matching
        /// callback then throws.
        /// </summary>
        private static void TimeoutCallback(Object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                {
                    request.Abort();
                }
            }
        }

        /// <summary>
        /// The return value is false when the request cannot be created, else true. The outcome
        /// reaches the caller only through m_callback (response text) or m_ctrlcallback (error text).
        /// </summary>
        public bool httpReq(String strURL, XmlDocument postDataStr)
        {
            UserInfo userInfo = UserInfoTools.readFile();
            try
            {               
                // Stored in a field because GetRequestStreamCallback reads it later on another
                // thread. Calling httpReq again on the same instance before that callback runs
                // changes the body the first request sends.
                m_postDataStr = postDataStr;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strURL);
                // The Authorization header is produced by CommonEncode.getAuthorization() for each
                // request.
                req.Headers["Authorization"] = CommonEncode.getAuthorization();
                req.ContentType = "text/xml;charset=utf-8";
                req.Method = "POST";
                // Returns at once. The body is written in GetRequestStreamCallback, and the
                // response is then read in processHttpResponse.
                IAsyncResult r = req.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), req);
                // This timeout covers only getting the request stream; a second 4000 ms wait is
                // registered for the response.
                ThreadPool.RegisterWaitForSingleObject(r.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), req, 4000, true);            
            }
            catch (Exception e)
            {
                // Only failures before the asynchronous work starts land here; later failures go
                // to m_ctrlcallback instead.
                m_error = "请检查网络是否正常";
                return false;
            }
            return true;
        }
        private  XmlDocument m_postDataStr;
        private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;
                if (webRequest == null)
                {
                    return;
                }
                using (Stream postStream = webRequest.EndGetRequestStream(asynchronousResult))
                {
                    // The body is the UTF-8 bytes of InnerXml, matching the charset declared in
                    // ContentType.
                    byte[] byteArray = Encoding.UTF8.GetBytes(m_postDataStr.InnerXml);
                    postStream.Write(byteArray, 0, byteArray.Length);
                    postStream.Close();
                }
                IAsyncResult r = webRequest.BeginGetResponse(new AsyncCallback(processHttpResponse), webRequest);
                ThreadPool.RegisterWaitForSingleObject(r.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), webRequest, 4000, true);
            }
            catch (Exception e)
            {
                // Failures while writing the body, including an abort from the timeout, go to
                // m_ctrlcallback with a fixed message. In that case processHttpResponse is never
                // reached.
                m_ctrlcallback("请检查网络是否正常");
            }
        }

        /// <summary>
        /// Runs when the response arrives or when the request has been aborted. It reads the whole
        /// body as UTF-8 and hands it to m_callback before the reader and stream are closed.
        /// </summary>
        private void processHttpResponse(IAsyncResult asynchronousResult)
        {
            try
            {
            HttpWebRequest httpWebRequest = (HttpWebRequest)asynchronousResult.AsyncState;
            using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.EndGetResponse(asynchronousResult))
            {
            Stream responseStream = httpResponse.GetResponseStream();

            //返回内容  
            StreamReader myStreamReader = new StreamReader(responseStream, Encoding.UTF8);
            String retString = myStreamReader.ReadToEnd();
         
            // m_callback runs on the thread that completes the request, not on the thread that
            // called httpReq. Any exception it throws is caught below and sent to m_ctrlcallback.
            m_callback(retString);

            myStreamReader.Close();
            responseStream.Close();
            }

            }
            catch (Exception e)
            {
                // A message containing "502" or the literal text checked here is replaced by the
                // generic network message, which is also stored in m_error. Any other message is
                // passed on unchanged. The match depends on the framework's exception message
                // text.
                if (e.Message.Contains("502") || e.Message.Contains("请求被中止"))
                {
                    m_error = "网络连接出现异常.";
                       m_ctrlcallback(m_error);
                }
                else
                {
                    m_ctrlcallback(e.Message);
                }
            }
        }
    }
}
