/*
 * Builds request XML strings and reads response XML strings for login, dynamic-password,
 * disk-info, logout, behaviour-log and share-link exchanges. Each serialize method creates a fresh
 * XmlDocument and builds a detached root element. It appends the child elements in a fixed order,
 * attaches the root last and returns the document's InnerXml as one string. The parse methods that
 * have bodies load the reply with LoadXml, read the first matching descendant elements and copy
 * extra values into a caller-supplied string array. They return a status or value string. All
 * methods are static and share no state; the login builders also call ipAndMac, and the log
 * builder reads the application's settings.
 */
using System;
using System.Xml;

namespace CommonWindow
{
    /// <summary>
    /// Holds only static methods and no fields, so each call works on its own XmlDocument and no
    /// result depends on an earlier call.
    /// </summary>
    class CommonXML
    {
        /************************************************************************
         * 协议：动态密码请求
         * // <root>
         *  //<account></account>
         *  //<random></random>
         *  //<mode></mode>
         *  //<reqType></reqType>
         *  //<msisdn></msisdn>
         // </root>
         **************************************************************************/
        public static String serializeDyncPasswdRequestXML(String account, String random, String mode, String reqType, String msisdn)
        {

            // Elements must be created by the document that will own them, which is why every
            // CreateElement below goes through xmlDoc; a node made by another document would throw
            // when appended here.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            XmlElement xmlElem1, xmlElem2, xmlElem3, xmlElem4, xmlElem5;

            //添加root子节点
            rootNode = xmlDoc.CreateElement("root");

            //账号
            xmlElem1 = xmlDoc.CreateElement("account");
            // InnerText escapes markup characters, so an account such as a<b is written as a&lt;b
            // rather than breaking the element structure.
            xmlElem1.InnerText = account;
            rootNode.AppendChild(xmlElem1);

            //随机数
            xmlElem2 = xmlDoc.CreateElement("random");
            xmlElem2.InnerText = random;
            rootNode.AppendChild(xmlElem2);

            //传输方式
            xmlElem3 = xmlDoc.CreateElement("mode");
            xmlElem3.InnerText = mode;
            rootNode.AppendChild(xmlElem3);

            //请求类型
            xmlElem4 = xmlDoc.CreateElement("reqType");
            xmlElem4.InnerText = reqType;
            rootNode.AppendChild(xmlElem4);

            //手机号
            xmlElem5 = xmlDoc.CreateElement("msisdn");
            xmlElem5.InnerText = msisdn;
            rootNode.AppendChild(xmlElem5);

            // A document may hold only one root element; attaching it after its children are in
            // place gives the finished tree, and appending a second element here would throw
            // InvalidOperationException.
            xmlDoc.AppendChild(rootNode);

            // InnerXml serializes the tree without indentation, e.g.
            // <root><account>a</account><random>r</random>...<msisdn>m</msisdn></root>.
            return xmlDoc.InnerXml;
        }


        /***********************************************************************************
        * 协议：动态密码应答
        * //<MagicResponse>
        //<action></action>
        // </MagicResponse>
        * ***********************************************************************************/
        public static string parseDyncPasswdResponseXML(string resposeXML)
        {

            return null;
        }



        /**************************************************************************************
        * 协议：登录请求
        * //<root>
        //<msisdn></msisdn>
        //<version></version>
        //<clienttype></clienttype>
        //<pintype></pintype>
        //<dycpwd></dycpwd>
        //<cpid></cpid>
        //<requestip></requestip>
        //<mac></mac>
        // </root>
        ****************************************************************************************/
        public static String serializeLoginRequestXML(String msisdn, String version, String clienttype, String pintype, String dycpwd, String cpid, String requestip, String mac)
        {

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            // Eight elements are written, one per tag in the protocol header above, in the order
            // shown there.
            XmlElement xmlElem1, xmlElem2, xmlElem3, xmlElem4, xmlElem5, xmlElem6, xmlElem7, xmlElem8;

            //添加root节点
            rootNode = xmlDoc.CreateElement("root");

           //msisdn
            xmlElem1 = xmlDoc.CreateElement("msisdn");
            // Children appear in append order, so msisdn is first and mac last in the output
            // string.
            xmlElem1.InnerText = msisdn;
            rootNode.AppendChild(xmlElem1);

            //version
            xmlElem2 = xmlDoc.CreateElement("version");
            xmlElem2.InnerText = version;
            rootNode.AppendChild(xmlElem2);

            //clienttype
            xmlElem3 = xmlDoc.CreateElement("clienttype");
            xmlElem3.InnerText = clienttype;
            rootNode.AppendChild(xmlElem3);

            //pin类型
            xmlElem4 = xmlDoc.CreateElement("pintype");
            xmlElem4.InnerText = pintype;
            rootNode.AppendChild(xmlElem4);

            //登录密码
            xmlElem5 = xmlDoc.CreateElement("dycpwd");
            xmlElem5.InnerText = dycpwd;
            rootNode.AppendChild(xmlElem5);

            //cp ID
            xmlElem6 = xmlDoc.CreateElement("cpid");
            xmlElem6.InnerText = cpid;
            rootNode.AppendChild(xmlElem6);

            //客户端IP
            xmlElem7 = xmlDoc.CreateElement("requestip");
            // The requestip text comes from ipAndMac.LocalIPAddress() at the moment this method
            // runs.
            xmlElem7.InnerText = ipAndMac.LocalIPAddress();
            rootNode.AppendChild(xmlElem7);

            //Mac地址
            xmlElem8 = xmlDoc.CreateElement("mac");
            // The mac text is likewise read from ipAndMac.getLocalMac() at call time; nothing here
            // catches, so any exception from either ipAndMac call reaches the caller.
            xmlElem8.InnerText = ipAndMac.getLocalMac();
            rootNode.AppendChild(xmlElem8);

            xmlDoc.AppendChild(rootNode);

            // Returns one line shaped like <root><msisdn>...</msisdn>...<mac>...</mac></root>.
            return xmlDoc.InnerXml;
        }



        /***************************************************************
        * 协议：登录应答
        * //<MagicResponse>
        //<return></return>
        //<resultCode></resultCode>
        //<desc></desc>
        // </MagicResponse>
        * *********************************************************************/
        public static string parseLoginResponseXML(string responseXML)
        {
            return null;
        }



        /********************************************************************************
        *协议：磁盘信息查询请求
        * //<getDiskInfo>
        //    <MSISDN></MSISDN>
        // </getDiskInfo>
        * *****************************************************************************/
        public static string serializeDiskInfoRequestXML(string msisdn)
        {

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            XmlElement xmlElem1;

            //添加root节点
            rootNode = xmlDoc.CreateElement("getDiskInfo");

            //msisdn
            xmlElem1 = xmlDoc.CreateElement("MSISDN");
            xmlElem1.InnerText = msisdn;
            rootNode.AppendChild(xmlElem1);

            xmlDoc.AppendChild(rootNode);

            return xmlDoc.InnerXml;
        }



        /*******************************************************************
        * 协议：磁盘信息查询应答
        * //<getDiskInfo resultCode="0">
        //<MSISDN></MSISDN>
        //<diskSize>300.00M</diskSize>
        //<freeDiskSize>0.00M</freeDiskSize>
        // </getDiskInfo>
        * 
        ********************************************************************/
        public static string parseDiskInfoResponseXML(string responseXML, String[] rv)
        {
            string result = "-1";

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(responseXML);

                XmlElement root = xmlDoc.DocumentElement;
                // GetAttribute returns an empty string when resultCode is absent, so such a reply
                // returns "" and leaves rv untouched.
                result = root.GetAttribute("resultCode");
                // Only resultCode 0 fills rv: the sample reply with diskSize 300.00M and
                // freeDiskSize 0.00M gives rv[0]="0.00M", rv[1]="300.00M" and returns "0".
                if (result.Equals("0"))//已经登录，则解析全局信息
                {
                    // GetElementsByTagName searches all descendants in document order, so Item(0)
                    // is the first freeDiskSize anywhere under the root; when none exists rv[0]
                    // keeps the caller's value.
                    XmlNodeList nodes2 = root.GetElementsByTagName("freeDiskSize");
                    if (0 < nodes2.Count)
                    {
                        // rv needs at least two slots; with a shorter array the
                        // IndexOutOfRangeException is caught below and its message becomes the
                        // return value.
                        rv[0] = (nodes2.Item(0)).InnerText;
                    }

                    XmlNodeList nodes3 = root.GetElementsByTagName("diskSize");
                    if (0 < nodes3.Count)
                    {
                        rv[1] = (nodes3.Item(0)).InnerText;
                    }



                }
                else if (result.Equals("200000401"))//流量不足
                {
                    result = "200000401";
                }
            }
            catch (Exception e)
            {
                // Any failure, such as malformed XML rejected by LoadXml, returns the exception's
                // Message instead of a code, and rv keeps whatever was written before the throw.
                result = e.Message;
            }

            return result;
        }



        /*********************************************************************
         * 协议：退出登录请求
         * //<root>
         //<msisdn></msisdn>
         //<token></token>
         //<loginid></loginid>
         // </root>
         * 
         * *******************************************************************/
        public static string serializeLogoutRequestXML(string msisdn, string token, string loginid)
        {

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            XmlElement xmlElem1, xmlElem2, xmlElem3;

            //添加root节点
            rootNode = xmlDoc.CreateElement("root");

            //msisdn
            xmlElem1 = xmlDoc.CreateElement("msisdn");
            xmlElem1.InnerText = msisdn;
            rootNode.AppendChild(xmlElem1);

            //token
            xmlElem2 = xmlDoc.CreateElement("token");
            xmlElem2.InnerText = token;
            rootNode.AppendChild(xmlElem2);

            //loginID
            xmlElem3 = xmlDoc.CreateElement("loginid");
            xmlElem3.InnerText = loginid;
            rootNode.AppendChild(xmlElem3);

            xmlDoc.AppendChild(rootNode);

            return xmlDoc.InnerXml;
        }


        /***********************************************************************************************
        * 协议：退出登录应答
        * //<MagicResponse>
        //<return></return>
        //<resultCode></resultCode>
        //<desc></desc>
        // </MagicResponse>
        * 
        * *******************************************************************************************/
        public static string parseLogoutResponseXML(string responseXML, String[] rv)
        {
            // Stays "-1" if the reply has no return element or LoadXml fails.
            string result = "-1";

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(responseXML);
                XmlElement root = xmlDoc.DocumentElement;

                // Unlike the disk-info reply, the status here is the text of a return element
                // rather than a resultCode attribute, and its value is not checked in this method.
                XmlNodeList nodes = root.GetElementsByTagName("return");
                if (0 < nodes.Count)
                {
                    rv[0] = (nodes.Item(0)).InnerText;
                    // result is set as soon as return is read, so a later failure still returns
                    // it: with a one-slot rv and a reply holding return 0 plus a desc, rv[0]="0",
                    // writing rv[1] throws, the catch swallows it, and "0" is returned.
                    result = rv[0];
                }

                XmlNodeList nodes1 = root.GetElementsByTagName("desc");
                if (0 < nodes1.Count)
                {
                    // desc goes to rv[1] whatever the return value was.
                    rv[1] = (nodes1.Item(0)).InnerText;
                }
            }
            catch (Exception)
            {

            }
            // Exceptions are swallowed above, so the caller sees only result and the rv slots
            // filled before any throw.
            return result;
        }



        /******************************************************
        * 协议：行为日志发送
        * 
        * //<recordOprLogEx>
        //<userBehaviorLog length="1">
        //<item>
        //<![CDATA[<?xml version="1.0" encoding="UTF-8"?>
        //<itemroot>
        //    <key>短信分享</key>
        //<oprStartTime>20131217162300</oprStartTime>
        //<time>1<time>
        //<owner></owner>
        //<reqChannel>60000001</reqChannel>
        //<result>0</result>
        //<devType>Android</devType>
        //<os>Android 4.4.2</os>
        //<devModel>M9</devModel>
        //<clientVer>R6S12</clientVer>
        //<itemroot>]]>	
        //</item>
        //</userBehaviorLog>
        //</recordOprLogEx>
        * 
        * 
        * ******************************************************/
        public static string serializeLogXML(string key, string owner)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            XmlElement xmlElem, xmlElem2;
            XmlElement xmlElemRoot, xmlElemKey, xmlElemOClockTime, xmlElemTime, xmlElemowner, xmlElemReqChannel, xmlElemResult, xmlElemDevType, xmlElemOS, xmlElemDevMod, xmlElemClientVer;

            //添加root子节点
            rootNode = xmlDoc.CreateElement("recordOprLogEx");

            // length="1" matches the single item element appended under userBehaviorLog.
            xmlElem = xmlDoc.CreateElement("userBehaviorLog");
            xmlElem.SetAttribute("length", "1");
            rootNode.AppendChild(xmlElem);

            xmlElem2 = xmlDoc.CreateElement("item");
            xmlElem.AppendChild(xmlElem2);

            // itemroot is never attached to the document. Its markup is copied into item.
            xmlElemRoot = xmlDoc.CreateElement("itemroot");

            //行为描述信息
            xmlElemKey = xmlDoc.CreateElement("key");
            // key and owner pass through InnerText, so markup characters in them are escaped
            // inside itemroot before its markup is copied into the CDATA section.
            xmlElemKey.InnerText = key;
            xmlElemRoot.AppendChild(xmlElemKey);

            //操作开始时间
            xmlElemOClockTime = xmlDoc.CreateElement("oprStartTime");
            // oprStartTime and time are sent empty; among the itemroot fields only key and owner
            // come from the caller.
            xmlElemOClockTime.InnerText = "";
            xmlElemRoot.AppendChild(xmlElemOClockTime);

            //操作时长
            xmlElemTime = xmlDoc.CreateElement("time");
            xmlElemTime.InnerText = "";
            xmlElemRoot.AppendChild(xmlElemTime);

            //手机号码
            xmlElemowner = xmlDoc.CreateElement("owner");
            xmlElemowner.InnerText = owner;
            xmlElemRoot.AppendChild(xmlElemowner);

            //请求渠道
            xmlElemReqChannel = xmlDoc.CreateElement("reqChannel");
            // reqChannel, result, devType, os and devModel are fixed strings, so every log call
            // reports the same values for them.
            xmlElemReqChannel.InnerText = "10000029";
            xmlElemRoot.AppendChild(xmlElemReqChannel);

            //操作结果
            xmlElemResult = xmlDoc.CreateElement("result");
            xmlElemResult.InnerText = "0";
            xmlElemRoot.AppendChild(xmlElemResult);

            //客户端类型
            xmlElemDevType = xmlDoc.CreateElement("devType");
            xmlElemDevType.InnerText = "PC";
            xmlElemRoot.AppendChild(xmlElemDevType);

            //操作系统
            xmlElemOS = xmlDoc.CreateElement("os");
            xmlElemOS.InnerText = "windows";
            xmlElemRoot.AppendChild(xmlElemOS);

            //客户端型号
            xmlElemDevMod = xmlDoc.CreateElement("devModel");
            xmlElemDevMod.InnerText = "windows";
            xmlElemRoot.AppendChild(xmlElemDevMod);

            //客户端版本号
            xmlElemClientVer = xmlDoc.CreateElement("clientVer");
            // The client version is read from Properties.Settings.Default.VersionID on each call,
            // so a changed setting appears in the next log.
            xmlElemClientVer.InnerText = Properties.Settings.Default.VersionID;
            xmlElemRoot.AppendChild(xmlElemClientVer);


            // Setting InnerXml parses the string, so item gets a real CDATA section holding the
            // itemroot document. If key or owner contains "]]>", the section ends early and this
            // line throws XmlException.
            xmlElem2.InnerXml = "<![CDATA[" + xmlElemRoot.OuterXml + "]]>";



            // Only rootNode is attached to the document; itemroot appears solely as text inside
            // the CDATA section of item.
            xmlDoc.AppendChild(rootNode);

            // Result shape: <recordOprLogEx><userBehaviorLog
            // length="1"><item><![CDATA[<itemroot>...</itemroot>]]></item></userBehaviorLog></recordOprLogEx>.
            return xmlDoc.InnerXml;
        }


       /***************************************************************************
        * 协议：获取外链应答
        * 
        * <getOutLinkRsp desc="" resultCode="0">
        //<linkID/>
        //<linkUrl></linkUrl>
        //</getOutLinkRsp>
        * */
        public static string parseGetShareLinkResponseXML(string responseXML, String[] rv)
        {
            // Returned as null when the reply fails to parse, has no linkUrl, or has a resultCode
            // other than "0".
            string shareLinkUrl = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(responseXML);
                XmlElement root = xmlDoc.DocumentElement;

                // A missing resultCode attribute reads as "" and so takes the failure path.
                if (root.GetAttribute("resultCode").Equals("0"))//请求成功
                {
                    XmlNodeList nodes=root.GetElementsByTagName("linkUrl");
                    if(0<nodes.Count)
                    {
                        // The first linkUrl under the root becomes the return value; the indexer
                        // nodes[0] reads the same node as Item(0).
                        shareLinkUrl=(nodes[0]).InnerText;
                    }

                    nodes = root.GetElementsByTagName("linkID");
                    if (0 < nodes.Count)
                    {
                        // linkID goes to rv[0], which needs at least one slot; an empty <linkID/>
                        // gives "". If rv is empty the exception is swallowed, but shareLinkUrl is
                        // already set and is still returned.
                        rv[0]=(nodes[0]).InnerText;
                    }
                }
            }
            catch (Exception)
            {

            }
            return shareLinkUrl;
        }

        /***********************************************
        * 协议：获取外链请求
        * 
        * <getOutLink>
        <getOutLinkReq>
        <account></account>
        <linkType>0</linkType>
        <coIDLst length="1">
        <item></item>
        </coIDLst>
        <caIDLst length="0"/>
        <pubType>1</pubType>
        <desc><![CDATA[空]]></desc>
        <viewerLst length="0"/>
         </getOutLinkReq>
         </getOutLink>
        * */
        public static string serializeGetShareLinkXML(string account, string fileId)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            XmlElement xmlElemReq, xmlElemAccount, xmlElemLinkType, xmlElemCoIDLst,xmlElemItem,xmlElemCaIDLst,xmlElemPubType,xmlElemDesc,xmlElemViewerLst;

            //添加root子节点
            rootNode = xmlDoc.CreateElement("getOutLink");

            xmlElemReq=xmlDoc.CreateElement("getOutLinkReq");
            rootNode.AppendChild(xmlElemReq);

            xmlElemAccount=xmlDoc.CreateElement("account");
            xmlElemAccount.InnerText=account;
            xmlElemReq.AppendChild(xmlElemAccount);

            xmlElemLinkType=xmlDoc.CreateElement("linkType");
            // linkType and pubType are fixed at "0" and "1" for every call.
            xmlElemLinkType.InnerText="0";
            xmlElemReq.AppendChild(xmlElemLinkType);

            // Each list element's length attribute equals its number of item children: one fileId
            // here and zero for caIDLst and viewerLst below, so adding items means changing the
            // attribute to match.
            xmlElemCoIDLst=xmlDoc.CreateElement("coIDLst");
            xmlElemCoIDLst.SetAttribute("length","1");
            xmlElemItem=xmlDoc.CreateElement("item");
            xmlElemItem.InnerText=fileId;
            xmlElemCoIDLst.AppendChild(xmlElemItem);
            xmlElemReq.AppendChild(xmlElemCoIDLst);

            xmlElemCaIDLst=xmlDoc.CreateElement("caIDLst");
            xmlElemCaIDLst.SetAttribute("length","0");
            xmlElemReq.AppendChild(xmlElemCaIDLst);

            xmlElemPubType=xmlDoc.CreateElement("pubType");
            xmlElemPubType.InnerText="1";
            xmlElemReq.AppendChild(xmlElemPubType);

            xmlElemDesc=xmlDoc.CreateElement("desc");
            // InnerXml is used here so that desc holds a real CDATA section; InnerText would
            // escape the brackets and send them as literal text.
            xmlElemDesc.InnerXml="<![CDATA[空]]>";
            xmlElemReq.AppendChild(xmlElemDesc);

            xmlElemViewerLst=xmlDoc.CreateElement("viewerLst");
            xmlElemViewerLst.SetAttribute("length","0");
            xmlElemReq.AppendChild(xmlElemViewerLst);

            xmlDoc.AppendChild(rootNode);

            // Returns one line shaped like
            // <getOutLink><getOutLinkReq><account>...</account>...<viewerLst length="0"
            // /></getOutLinkReq></getOutLink>.
            return xmlDoc.InnerXml;
        }

        /***********************************************
        * 协议：删除外链请求
        * 
        * <delOutLink>
        <delOutLinkReq>
        <account></account>
        <linkIDs length="1">
        <item></item>
        </linkIDs>
        </delOutLinkReq>
        </delOutLink>
        * */
        public static string serializeDelShareLinkXML(string account, string linkId)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            XmlElement xmlElemReq, xmlElemAccount, xmlElemLinkIds, xmlElemItem;

            //添加root子节点
            rootNode = xmlDoc.CreateElement("delOutLink");

            // This request uses the same nesting as the share-link request: an outer delOutLink
            // wraps delOutLinkReq, which holds the fields.
            xmlElemReq = xmlDoc.CreateElement("delOutLinkReq");
            rootNode.AppendChild(xmlElemReq);

            xmlElemAccount = xmlDoc.CreateElement("account");
            xmlElemAccount.InnerText = account;
            xmlElemReq.AppendChild(xmlElemAccount);

            xmlElemLinkIds = xmlDoc.CreateElement("linkIDs");
            // length is "1" because exactly one linkId item is added, so each call names a single
            // link.
            xmlElemLinkIds.SetAttribute("length", "1");
            xmlElemItem = xmlDoc.CreateElement("item");
            xmlElemItem.InnerText = linkId;
            xmlElemLinkIds.AppendChild(xmlElemItem);
            xmlElemReq.AppendChild(xmlElemLinkIds);

            xmlDoc.AppendChild(rootNode);

            return xmlDoc.InnerXml;
        }

        /**************************************************************************************
        * 协议：统一登录请求(该函数是根据网盘的loginSend函数修改的)
        * //<root>
        //<msisdn></msisdn>
        //<secinfo></secinfo>
        //<version></version>
        //<clienttype></clienttype>
        //<pintype></pintype>
        //<cpid></cpid>
        //<requestip></requestip>
        //<mac></mac>
        // </root>
        ****************************************************************************************/
        public static String serializeUnifyLoginRequestXML(String msisdn, String secinfo, String version, String clienttype, String pintype, String dycpwd, String cpid, String requestip, String mac)
        {

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode rootNode;
            // Eight elements are written, as in the plain login request, but secinfo takes second
            // place and this request has no dycpwd element.
            XmlElement xmlElem1, xmlElem2, xmlElem3, xmlElem4, xmlElem5, xmlElem6, xmlElem7, xmlElem8;

            //添加root节点
            rootNode = xmlDoc.CreateElement("root");

           //msisdn
            xmlElem1 = xmlDoc.CreateElement("msisdn");
            xmlElem1.InnerText = msisdn;
            rootNode.AppendChild(xmlElem1);

            //secinfo
            xmlElem2 = xmlDoc.CreateElement("secinfo");
            xmlElem2.InnerText = secinfo;
            rootNode.AppendChild(xmlElem2);

            //version
            xmlElem3 = xmlDoc.CreateElement("version");
            xmlElem3.InnerText = version;
            rootNode.AppendChild(xmlElem3);

            //clienttype
            xmlElem4 = xmlDoc.CreateElement("clienttype");
            xmlElem4.InnerText = clienttype;
            rootNode.AppendChild(xmlElem4);

            //pin类型
            xmlElem5 = xmlDoc.CreateElement("pintype");
            xmlElem5.InnerText = pintype;
            rootNode.AppendChild(xmlElem5);

            //cp ID
            xmlElem6 = xmlDoc.CreateElement("cpid");
            xmlElem6.InnerText = cpid;
            rootNode.AppendChild(xmlElem6);

            //客户端IP
            xmlElem7 = xmlDoc.CreateElement("requestip");
            // As in the plain login request, the IP and MAC text come from ipAndMac at call time.
            xmlElem7.InnerText = ipAndMac.LocalIPAddress();
            rootNode.AppendChild(xmlElem7);

            //Mac地址
            xmlElem8 = xmlDoc.CreateElement("mac");
            xmlElem8.InnerText = ipAndMac.getLocalMac();
            rootNode.AppendChild(xmlElem8);

            xmlDoc.AppendChild(rootNode);

            // Returns one line shaped like
            // <root><msisdn>...</msisdn><secinfo>...</secinfo>...<mac>...</mac></root>.
            return xmlDoc.InnerXml;
        }

    }
}
