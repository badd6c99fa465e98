/*
 * Reads software update entries in one of two ways: from a local XML file narrowed by region and
 * language, or by posting a product query to a downloads web page and cutting JSON-like objects
 * out of its reply. In the XML path, ParseUpdateInfoElements selects UpdateInfo elements and
 * TransformUpdateInfo copies their attributes into UpdateInfo objects. In the web path,
 * GetPostResult sends one POST per tab code from GetDriverTab. ParseHTML then splits each reply
 * into objects that begin with {"version", repairs stray quotes in the description, decodes each
 * object with Json.Decode and keeps the Windows entries. Static helpers compare dotted version
 * strings of up to four numeric parts, and most errors are caught, written to the console and
 * returned as null or as an empty or partial list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using System.Xml.Serialization;
using System.Xml;
using System.Collections.Specialized;
using System.Net;
using System.Web.Helpers;


namespace Parser
{
    /// <summary>
    /// Has no fields, so instance methods work only on their arguments, but the web requests change
    /// the process-wide ServicePointManager.Expect100Continue setting.
    /// </summary>
    public class CUpdateInfoParser
    {
        #region LOGIC PARSE XML

        #region PRIVATE METHODS

        

        /// <summary>
        /// Looks only at direct Region children of node and picks the first whose location
        /// attribute is a substring of region, so region "en-US" matches location "US". An empty
        /// region or no match returns node unchanged, so later lookups continue from the parent.
        /// </summary>
        private XmlNode GetRegionNode(XmlNode node, string region)
        {
            if (false == string.IsNullOrEmpty(region))
            {
                XmlNodeList lstNode = node.SelectNodes("Region");
                foreach (XmlNode regionNode in lstNode)
                {
                    XmlElement elementNode = (XmlElement)regionNode;
                    string strLocation = elementNode.GetAttribute("location");
                    if (false == string.IsNullOrEmpty(strLocation) && true == region.Contains(strLocation))
                    {
                        node = regionNode;
                        break;
                    }
                }
            }
            return node;
        }
        /// <summary>
        /// Same pattern as GetRegionNode, but for direct Language children and with an exact,
        /// case-insensitive match on the language attribute, so "EN-us" selects language="en-US".
        /// No match returns node itself.
        /// </summary>
        private XmlNode GetLanguageNode(XmlNode node, string language)
        {
            if (false == string.IsNullOrEmpty(language))
            {
                XmlNodeList lstNode = node.SelectNodes("Language");
                foreach (XmlNode languageNode in lstNode)
                {
                    XmlElement elementNode = (XmlElement)languageNode;
                    string strLanguage = elementNode.GetAttribute("language");
                    if (true == language.Equals(strLanguage, StringComparison.OrdinalIgnoreCase))
                    {
                        node = languageNode;
                        break;
                    }
                }
            }
            return node;
        }
        /// <summary>
        /// Collects only the direct UpdateInfo children of node, in document order, and returns an
        /// empty list when there are none.
        /// </summary>
        private List<XmlElement> GetUpdateInfoElements(XmlNode node)
        {
            List<XmlElement> lstUpdateInfos = new List<XmlElement>();
            XmlNodeList lstUpdateInfoNodes = node.SelectNodes("UpdateInfo");
            foreach (XmlNode updateInfoNode in lstUpdateInfoNodes)
            {
                lstUpdateInfos.Add((XmlElement)updateInfoNode);
            }
            return lstUpdateInfos;
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Returns the UpdateInfo elements for the best Region and Language match. It returns null
        /// for an empty path, an empty document or any exception, which is logged to the console.
        /// </summary>
        public List<XmlElement> ParseUpdateInfoElements(string strXmlFilePath, string strCurRegion, string strCurLanguage)
        {
            try
            {
                if (true == string.IsNullOrEmpty(strXmlFilePath))
                    return null;
                // Skipping comments, processing instructions and whitespace, together with
                // MoveToContent, makes xmlDoc.FirstChild the root element rather than a
                // declaration, comment or whitespace node.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode node = null;
                List<XmlElement> lstUpdateInfos = null;
                using (XmlReader xmlReader = XmlReader.Create(strXmlFilePath, settings))
                {
                    xmlReader.MoveToContent();
                    xmlDoc.Load(xmlReader);
                    node = xmlDoc.FirstChild;
                    if (null == node)
                        return null;

                    // Region is searched first and Language is searched inside the chosen Region.
                    // A Language match must therefore sit under the matched Region, or under the
                    // root when no Region matched.
                    node = GetRegionNode(node, strCurRegion); // find Region xml element
                    node = GetLanguageNode(node, strCurLanguage); // find Language xml element
                    lstUpdateInfos = GetUpdateInfoElements(node); // get all updateinfo xml element.
                    if (null == node)
                        return null;
                    // When the narrowed node has no UpdateInfo children, the method falls back to
                    // those directly under the root, so a file with only root-level entries still
                    // yields results for any region and language.
                    if (null == lstUpdateInfos || 0 == lstUpdateInfos.Count)
                        lstUpdateInfos = GetUpdateInfoElements(xmlDoc.FirstChild);
                }
                return lstUpdateInfos;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ParseUpdateInfoElement is failed. ({0})", ex.ToString());
            }
            return null;
        }
        /// <summary>
        /// Only xml mode reads the file; in xml mode, finding no elements returns null rather than
        /// an empty list. The default http mode passes the path and language to
        /// GetPostResult(string, string), leaving strCurRegion unused, and any other number returns
        /// an empty list.
        /// </summary>
        [Obsolete("ParseUpdateInfos xml is deprecated")]
        public List<UpdateInfo> ParseUpdateInfos(string strXmlFilePath, string strCurRegion = null, string strCurLanguage = null, int nVersionNumber = (int)Version.http)
        {
            List<UpdateInfo> lstUpdateInfos = new List<UpdateInfo>();
            if (nVersionNumber == (int)Version.xml)
            {
                List<XmlElement> lstUpdateInfoElements = ParseUpdateInfoElements(strXmlFilePath, strCurRegion, strCurLanguage);

                if (null == lstUpdateInfoElements || 0 == lstUpdateInfoElements.Count)
                    return null;
                foreach (XmlElement updateInfoElement in lstUpdateInfoElements)
                {
                    // Elements that TransformUpdateInfo cannot convert come back as null and are
                    // skipped.
                    UpdateInfo updateInfo = TransformUpdateInfo(updateInfoElement);
                    if (null != updateInfo)
                        lstUpdateInfos.Add(updateInfo);
                }
            }
            else if ((int)Version.http == nVersionNumber)
            {
                lstUpdateInfos = GetPostResult(strXmlFilePath, strCurLanguage);
            }
            return lstUpdateInfos;
        }

        /// <summary>
        /// Entry point for the web query: the device name becomes the ProductID form value, and
        /// type together with Beta chooses which tab codes are requested.
        /// </summary>
        public List<UpdateInfo> ParseUpdateInfos(string strDeviceName , UpdateType type , bool Beta = false, string strCurRegion = null, string strCurLanguage = null)
        {
            return GetPostResult(strDeviceName, type, Beta, strCurRegion, strCurLanguage);
        }

        /// <summary>
        /// Returns only the first matching element in document order, or null.
        /// </summary>
        public XmlElement ParseUpdateInfoElement(string strXmlFilePath, string strCurRegion, string strCurLanguage)
        {
            List<XmlElement> lstUpdateInfos = ParseUpdateInfoElements(strXmlFilePath, strCurRegion, strCurLanguage);
            if (null != lstUpdateInfos && 0 < lstUpdateInfos.Count)
                return lstUpdateInfos[0];
            return null;
        }
        public UpdateInfo ParseUpdateInfo(string strXmlFilePath, string strCurRegion = null, string strCurLanguage = null)
        {
            if (true == string.IsNullOrEmpty(strXmlFilePath))
                return null;

            XmlElement updateInfoElement = ParseUpdateInfoElement(strXmlFilePath, strCurRegion, strCurLanguage);
            if (null == updateInfoElement)
                return null;
            return TransformUpdateInfo(updateInfoElement);
        }

        /// <summary>
        /// Missing attributes read as empty strings through GetAttribute. The Beta flag is true
        /// only for the exact, case-sensitive value "Y".
        /// </summary>
        private UpdateInfo TransformUpdateInfo(XmlElement element)
        {
            try
            {
                UpdateInfo updateInfo = new UpdateInfo();
                updateInfo.Type = element.GetAttribute("Type");
                updateInfo.Version = element.GetAttribute("NewestVersion");
                updateInfo.ReleaseNote = element.GetAttribute("ReleaseNote");
                updateInfo.Link = element.GetAttribute("Link");

                string strBeta = element.GetAttribute("Beta");
                updateInfo.IsBeta = (false == string.IsNullOrEmpty(strBeta) && true == strBeta.Equals("Y"));
                return updateInfo;

            }
            catch (Exception ex)
            {
                Console.WriteLine("TransformUpdateInfo is failed. ({0})", ex.ToString());
            }
            return null;
        }
        #endregion

        #region Public STATIC METHODS

        /* return: true -> found a newest version, false -> found none */
        public static bool CheckUpdateVersion(string strNewVersion, string strOldVersion)
        {
            if (true == string.IsNullOrEmpty(strNewVersion) || true == string.IsNullOrEmpty(strOldVersion))
                return false;
            string[] newVersionString = (strNewVersion).Split('.');
            int[] newVersion = new int[4];
            int i;
            for (i = 0; i < newVersionString.Length; i++)
                newVersion[i] = Convert.ToInt32(newVersionString[i]);
            string[] oldVersionString = (strOldVersion).Split('.');
            int[] oldVersion = new int[4];
            for (i = 0; i < oldVersionString.Length; i++)
                oldVersion[i] = Convert.ToInt32(oldVersionString[i]);

            for (i = 0; i < oldVersion.Length; i++)
            {
                if (oldVersion[i] > newVersion[i])
                    return false;
                else if (oldVersion[i] < newVersion[i])
                    return true;
            }
            return false;
        }
        public static bool CheckIsNormalVersion(string strNewVersion, string strOldVersion)
        {
            if (true == string.IsNullOrEmpty(strNewVersion) || true == string.IsNullOrEmpty(strOldVersion))
                return false;
            string[] newVersionString = (strNewVersion).Split('.');
            int[] newVersion = new int[4];
            int i;
            for (i = 0; i < newVersionString.Length; i++)
                newVersion[i] = Convert.ToInt32(newVersionString[i]);
            string[] oldVersionString = (strOldVersion).Split('.');
            int[] oldVersion = new int[4];
            for (i = 0; i < oldVersionString.Length; i++)
                oldVersion[i] = Convert.ToInt32(oldVersionString[i]);

            for (i = 0; i < oldVersion.Length; i++)
            {
                if (oldVersion[i] != newVersion[i])
                    return false;
            }
            return true;
        }
        #endregion
        #endregion
        #region LOGIC GET POST

        #region PRIVATE METHODS

        /// <summary>
        /// Maps an exact, case-sensitive culture name to the country_get form value sent with each
        /// POST. "ro" is accepted as well as "ro-RO", and any unlisted culture yields an empty
        /// string.
        /// </summary>
        private string LanguageConverter(string input)
        {
            string converter = "";
            if (input == "cs-CZ")
                converter = "tocofficial_cz";
            else if (input == "de-DE")
                converter = "tocofficial_de";
            else if (input == "en-US")
                converter = "tocofficial_en";
            else if (input == "hu-HU")
                converter = "tocofficial_hu";
            else if (input == "fr-FR")
                converter = "tocofficial_fr";
            else if (input == "it-IT")
                converter = "tocofficial_it";
            else if (input == "zh-TW")
                converter = "tocofficial_tw";
            else if (input == "zh-CN")
                converter = "tocofficial_cn";
            else if (input == "ro-RO" || input =="ro")
                converter = "tocofficial_ro";
            else if (input == "ko-KR")
                converter = "tocofficial_kr";
            else if (input == "es-ES")
                converter = "tocofficial_sp";
            else if (input == "ru-RU")
                converter = "tocofficial_ru";
            else if (input == "pt-PT")
                converter = "tocofficial_pt";
            else if (input == "pl-PL")
                converter = "tocofficial_pl";
            else if (input == "ja-JP")
                converter = "recentral_jp";
            else if (input == "nl-NL")
                converter = "tocofficial_nl";
            return converter;
        }

        /// <summary>
        /// The input is the identifier given to ParseHTML (the device name or the file name), not
        /// the Beta flag of the request.
        /// </summary>
        private bool IsBeta(string input)
        {
            if(input.Contains("_beta"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the request type into the Drivertab codes to query, with one POST per code.
        /// AP_CHECK asks for two tabs ("1" and "4", or "2" and "5" for beta), DR_CHECK and
        /// AP_ONLY_CHECK ask for one each, and FW_CHECK asks for "3" regardless of beta. Any other
        /// type yields no codes, so GetPostResult sends nothing.
        /// </summary>
        private List<string> GetDriverTab(UpdateType type , bool beta)
        {
            List<string> Tabs = new List<string>();
            
            if( type == UpdateType.AP_CHECK)
            {
                if (beta)
                {
                    Tabs.Add("2");
                    Tabs.Add("5");
                }
                else
                {
                    Tabs.Add("1");
                    Tabs.Add("4");
                }
                
            }
            else if ( type == UpdateType.DR_CHECK)
            {
                if (beta)
                {
                    Tabs.Add("7");
                }
                else
                {
                    Tabs.Add("6");
                }
            }
            else if (type == UpdateType.FW_CHECK)
            {
                Tabs.Add("3");
            }
            else if (type == UpdateType.AP_ONLY_CHECK)
            {
                if (beta)
                {
                    Tabs.Add("2");
                }
                else
                {
                    Tabs.Add("1");
                }
            }
            return Tabs;
        }


        /// <summary>
        /// Derives the same codes from a file name instead of an UpdateType. "recentral_v4" picks
        /// the application pair, "_DR_" the driver tab and "FW" the firmware tab, checked in that
        /// order, and a name matching none returns an empty list. For example,
        /// "recentral_v4_beta_update.xml" gives "2" and "5".
        /// </summary>
        private List<string> GetDriverTab(string input)
        {
            List<string> Tabs =new List<string>();

            if (input.Contains("recentral_v4"))
            {
                if (input.Contains("beta"))
                {
                    Tabs.Add("2");
                    Tabs.Add("5");
                }
                else
                {
                    Tabs.Add("1");
                    Tabs.Add("4");
                }
            }
            else if (input.Contains("_DR_"))
            {
                if (input.Contains("beta"))
                {
                    Tabs.Add("7");
                }
                else
                {
                    Tabs.Add("6");
                }
            }

            else if (input.Contains("FW"))
            {
                Tabs.Add("3");
            }
            return Tabs;
        }

        /// <summary>
        /// Replaces up to length characters at index and clamps the removal to the end of the
        /// string, so "abc" with index 1, length 5 and "X" removes "bc" and gives "aX".
        /// </summary>
        private String ReplaceAt( String str, int index, int length, String replace)
        {
            return str.Remove(index, Math.Min(length, str.Length - index))
                    .Insert(index, replace);
        }

        /// <summary>
        /// Counts the quotes between the "description" key and the "url" key, where a well-formed
        /// value contributes two, its own delimiters. When there are more, quotes from just after
        /// the opening delimiter up to two characters before the closing one are turned into
        /// spaces. Exceptions, such as a missing key making the range invalid, are logged, and the
        /// string as edited so far is returned.
        /// </summary>
        private String RemoveDescriptionQuote(String input)
        {
            String strJson = input;

            int start = strJson.IndexOf("\"description\"");
            int end = strJson.IndexOf("\"url\"");

            int count = 0;
            

            try
            {
                for (int i = start + "\"description\"".Length; i < end; i++ )
                {
                    if (strJson[i] == '\"')
                        count++;
                }

                if (count > 2)
                {
                    int first = strJson.IndexOf('\"', start + "\"description\"".Length, end - (start + "\"description\"".Length));
                    int last = strJson.LastIndexOf('\"', end - 1);

                    for (int i = first + 1; i < last - 1; i++)
                    {
                        if (strJson[i] == '\"')
                        {
                            strJson = ReplaceAt(strJson, i, 1, " ");
                        }

                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            
            

            return strJson;
        }

        /// <summary>
        /// Reverses RemoveQuoteMark after decoding: listIndex holds positions in the decoded
        /// description, and each of those positions is set back to a quote.
        /// </summary>
        private String AddQuoteMarkBack(String input, List<int> listIndex)
        {
            StringBuilder temp = new StringBuilder(input);

            for (int i = 0; i < listIndex.Count; i++)
                temp[listIndex[i]] = '\"';

            return temp.ToString();
        }


        private String RemoveQuoteMark( String input , ref List<int> listIndex )
        {
            
            try
            {
                int start = input.IndexOf("\"description\":\"");
                int end = input.IndexOf("\",\"", start);

                if (start < 0 || end < 0)
                    return null;

                start += 15;

                List<int> listTemp = new List<int>();

                StringBuilder temp = new StringBuilder(input);


                int index = 0;
                    
                for(int i = start ; i < end ; i ++)
                {
                    if (input[i] == '\\')
                    {
                        i += (i + 1 < end && input[i + 1] == 'u') ? 5 : 1;
                    }
                    else if (input[i] == '\"')
                    {
                        temp[i] = ' ';
                        listTemp.Add(index);
                    }
                    index++;
                }

                listIndex = listTemp;

                return temp.ToString();

            }
            catch (Exception)
            {
                listIndex = new List<int>();
                return null;
            }

        }


        /// <summary>
        /// html is the reply, already trimmed to start at the first {"version" object. allString is
        /// the identifier used for the beta flag and for the recentral_v4 version filter. The
        /// method returns whatever entries parsed, possibly none.
        /// </summary>
        private List<UpdateInfo> ParseHTML(string html, string allString)
        {
            List<UpdateInfo> updatelist = new List<UpdateInfo>();
            string strCleanHtml = html;

            string countryget = allString;

            try
            {
                // Paragraph tags are removed in both raw and JSON-escaped forms before object
                // boundaries are searched. The regex then drops whatever lies on the same line
                // between one object's closing "} and the next {", such as commas or markup, so
                // consecutive objects sit back to back.
                strCleanHtml = strCleanHtml.Replace("<p>", "");
                strCleanHtml = strCleanHtml.Replace("</p>", "");
                strCleanHtml = strCleanHtml.Replace("<\\/p>", "");
                strCleanHtml = strCleanHtml.Replace("<p\\/>", "");
                strCleanHtml = strCleanHtml.Replace("<p/>", "");

                strCleanHtml = Regex.Replace(strCleanHtml, @"""}(.*?){""", @"""}{""");

                // Removes opening, closing and self-closing span tags, with or without attributes.
                strCleanHtml = Regex.Replace(strCleanHtml, "</?span( [^>]*|/)?>", "");

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            // jsonIndex collects the start of every {"version" object, followed by one end marker
            // two characters past the last "}, so each adjacent pair of entries bounds one object.
            // Fewer than two entries means no object can be cut out.
            List<int> jsonIndex = new List<int>();
            try
            {
                int i;
                int j;
                int s = strCleanHtml.IndexOf("{\"version\"");
                int s2 = -1;
                if (s >= 0)
                    jsonIndex.Add(s);
                else
                {
                    Console.WriteLine("Not Found In GetDriverTab");
                    return updatelist;
                }

                // Each search starts one key length past the previous hit so the same object is
                // not found twice. Because callers pass text trimmed to the first object, s = 0
                // lines up with jsonIndex[0].
                s = 0;
                for (i = 0; i < strCleanHtml.Length - 1; i++)
                {
                    s2 = strCleanHtml.IndexOf("{\"version\"", s + "{\"version\"".Length);
                    if (s2 == -1)
                        break;
                    jsonIndex.Add(s2);
                    s = s2;
                }

                j = strCleanHtml.LastIndexOf("\"}");

                jsonIndex.Add(j + 2);
                if (jsonIndex.Count <= 1)
                {
                    Console.WriteLine("Not Found In GetDriverTab");
                    return updatelist;
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return updatelist;
            }

            // _index tracks the end of the previous slice, so the length jsonIndex[index] - _index
            // spans exactly one object. With starts at 0 and 120 and an end at 250, the slices are
            // 0..120 and 120..250.
            int _index = 0;
            for (int index = 1; index < jsonIndex.Count; index++)
            {
                try
                {
                    string description = "";
                    string show_download = "";
                    string json = strCleanHtml.Substring(jsonIndex[index - 1], jsonIndex[index] - _index);

                    _index = jsonIndex[index];

                    List<int> changedIndexList = new List<int>();

                    // Inner quotes in the description are blanked before decoding, and their
                    // decoded positions are kept in changedIndexList so they can be restored
                    // afterwards.
                    string remove = RemoveQuoteMark(json, ref changedIndexList );

                    if (!String.IsNullOrEmpty(remove))
                        json = remove;

                    // Json.Decode returns a dynamic object. Any exception while reading one object
                    // is caught below, its message is logged, and only that object is skipped.
                    dynamic data = Json.Decode(json);

                    // The version comes from version_s with all spaces removed. For a recentral_v4
                    // identifier, entries whose version does not start with '4' are skipped, so
                    // "3.1.0" is dropped and "4.0.2" is kept.
                    string TestOs = data.version_s;
                    TestOs = TestOs.Replace(" ", "");
                    if (countryget.Contains("recentral_v4") && TestOs[0] != '4')
                        continue;
                    if (json == "")
                        continue;
                    // Only entries whose version is not the text "null" and whose os field
                    // contains "win", in any case, become results.
                    if (data.version != "null")
                        if (data.os.ToLower().Contains("win"))
                        {
                            show_download = data.show_download;

                            description = data.description;

                            // Restores the quotes RemoveQuoteMark blanked, using positions in the
                            // decoded text.
                            if (changedIndexList.Count > 0)
                                description = AddQuoteMarkBack(description, changedIndexList);


                            // Line-break tags in raw and escaped spellings become CRLF, and list
                            // and span tags are dropped. HtmlDecode then resolves entities before
                            // StripHTML runs, so entity-encoded tags such as &lt;b&gt; are removed
                            // as well.
                            description = description.Replace("</br>", "\r\n");
                            description = description.Replace("<br>", "\r\n");
                            description = description.Replace("<br/>", "\r\n");
                            description = description.Replace("<br \\>", "\r\n");
                            description = description.Replace("<br />", "\r\n");
                            description = description.Replace("<\\/br>", "\r\n");
                            description = description.Replace("<br\\/>", "\r\n");
                            description = description.Replace("</span>", "");
                            description = description.Replace("<span>", "");
                            description = description.Replace("<\\/span>", "");
                            description = description.Replace("<\\/li>", "");
                            description = description.Replace("<\\li>", "");
                            description = description.Replace("</li>", "");
                            description = description.Replace("<li>", "");
                            description = description.Replace("</ol>", "");
                            description = description.Replace("<ol>", "");
                            description = WebUtility.HtmlDecode(description);

                            //Remove HTML
                            description = StripHTML(description);
                            Console.WriteLine(data.version);
                            Console.WriteLine(TestOs);
                            Console.WriteLine(description);
                            Console.WriteLine(data.url);
                            // Version is the space-free version_s, Type holds show_date, Platform
                            // holds os, and IsBeta comes from the identifier rather than from the
                            // entry.
                            UpdateInfo newUpdateInfo = new UpdateInfo();

                            newUpdateInfo.IsBeta = IsBeta(countryget);
                            newUpdateInfo.ReleaseNote = description;
                            newUpdateInfo.Version = TestOs;
                            newUpdateInfo.Link = data.url;
                            newUpdateInfo.Type = data.show_date;
                            newUpdateInfo.DownloadLinkGlobal = data.download_global;
                            newUpdateInfo.DownloadLinkFtp = data.download_ftp;

                            newUpdateInfo.Platform = data.os;
                            // When show_download is a whole integer, it becomes ShowType. Text
                            // that is not an integer, such as an empty value, falls back to
                            // SHOW_AND_SELECT.
                            try
                            {
                                int x = 1;

                                if (int.TryParse(show_download, out x))
                                {
                                    try
                                    {
                                        newUpdateInfo.ShowType = (UpdateShowType)x;
                                    }
                                    catch
                                    {
                                        newUpdateInfo.ShowType = UpdateShowType.SHOW_AND_SELECT;
                                    }
                                }
                                else
                                {
                                    newUpdateInfo.ShowType = UpdateShowType.SHOW_AND_SELECT;
                                }
                            }
                            catch
                            {

                                newUpdateInfo.ShowType = UpdateShowType.SHOW_AND_SELECT;
                            }



                            // ShowDownload uses a separate, looser test in which any "1" in the
                            // text counts, so both "1" and "10" set it.
                            if (show_download.Contains("1"))
                            {
                                newUpdateInfo.ShowDownload = true;
                            }
                            else
                            {
                                newUpdateInfo.ShowDownload = false;
                            }
                            updatelist.Add(newUpdateInfo);
                        }

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            return updatelist;
        }


        /// <summary>
        /// Removes every substring from &lt; to the nearest following &gt;, so
        /// "a&lt;b&gt;c&lt;/b&gt;" becomes "ac". Because Singleline is not set, a tag split across
        /// lines is left in place.
        /// </summary>
        public static string StripHTML(string input)
        {
            return Regex.Replace(input, "<.*?>", String.Empty);
        }

        /// <summary>
        /// Sends one form POST per tab code, each on a new WebClient, and appends the parsed
        /// entries from every reply. An exception stops the remaining tabs but keeps the entries
        /// already gathered, and zh-CN, compared case-insensitively, selects a different host.
        /// </summary>
        private List<UpdateInfo> GetPostResult(string strDeviceName , UpdateType type , bool Beta = false, string strCurRegion = null, string strCurLanguage = null)
        {
          
            List<UpdateInfo> list_result = new List<UpdateInfo>();

            string sUrl = "https://www.dortero.com/RECentral/recentral_product_downloads.php";
            string countryget = strCurLanguage;

            // Turning off Expect: 100-continue makes each POST send its body at once instead of
            // waiting for an interim reply. This setting applies to the whole process.
            ServicePointManager.Expect100Continue = false;

            if (string.Equals(strCurLanguage, "zh-CN", StringComparison.InvariantCultureIgnoreCase))
            {
                sUrl = "https://www.dortero.cn/RECentral/recentral_product_downloads.php";
            }


            bool resultvalid = false;

            string[] list = new string[] { strDeviceName };

            try
            {
                // GetDriverTab is called again on each pass and for each value, rebuilding the
                // same list. Its count bounds the loop, so an unknown type sends no request.
                for (int deviceIndex = 0; deviceIndex < GetDriverTab(type, Beta).Count; deviceIndex++)
                {
                    using (var client = new WebClient())
                    {

                        var values = new NameValueCollection();
                        // The form carries the mapped language, the tab code, the device name as
                        // ProductID and a fixed submit label.
                        values["country_get"] = LanguageConverter(countryget);
                        values["Drivertab"] = GetDriverTab(type, Beta)[deviceIndex];
                        values["ProductID"] = list[0];
                        values["ok"] = "送出表單";

                        var response = client.UploadValues(sUrl, "POST", values);

                        var responseString = Encoding.UTF8.GetString(response);

                        // Replies without a {"version" object are skipped. Otherwise everything
                        // before the first object is cut so ParseHTML can count from position 0.
                        int startIndex = responseString.IndexOf("{\"version\"");

                        if (startIndex >= 0)
                        {
                            responseString = responseString.Substring(startIndex, responseString.Length - startIndex);
                            resultvalid = true;
                        }
                        else
                            resultvalid = false;

                        if (resultvalid)
                            list_result.AddRange(ParseHTML(responseString, list[0]));
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return list_result;
        }


        /// <summary>
        /// A path without "http" is read as a local HTML test file. Otherwise the URL is reduced to
        /// a file name: the text before its first underscore names the product, the whole name
        /// picks the tab codes, and the same form as the device overload is queried.
        /// </summary>
        private List<UpdateInfo> GetPostResult(string filePath, string Language)
        {
            List<UpdateInfo> list_result = new List<UpdateInfo>();

            #region HTML TEST

            

            if (!filePath.Contains("http"))
            {
                int startIndex = -1;
                string allstring = filePath;
                string results = "";
                try
                {
                    if (allstring.Contains("_"))
                    {
                        // The test-file name is derived from the XML name, so
                        // "recentral_v4_update.xml" becomes "recentral_v4_test.html". A name
                        // without an underscore leaves results empty, so the Substring below
                        // receives -1 and throws, and the catch logs it and returns an empty list.
                        string testFile = allstring.Replace(".xml", ".html");
                        testFile = testFile.Replace("_update", "_test");

                        results = System.IO.File.ReadAllText(@""+testFile);
                    }

                    startIndex = results.IndexOf("{\"version\"");
                    results = results.Substring(startIndex, results.Length - startIndex);
                    list_result.AddRange(ParseHTML(results, allstring));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                
            }
            #endregion
            else
            {

                // Removes the fixed site prefix in its https or http form, leaving only the file
                // name, such as "recentral_v4_update.xml".
                if (filePath.Contains("https"))
                {
                    filePath = filePath.Replace("https://www.dortero.com/RECentral/", "");
                }

                else 
                {
                    filePath = filePath.Replace("http://www.dortero.com/RECentral/", "");
                }

                string allstring = filePath;


                string sUrl = "https://www.dortero.com/RECentral/recentral_product_downloads.php";
                string countryget = Language;

                ServicePointManager.Expect100Continue = false;

                if (string.Equals(countryget, "zh-CN", StringComparison.InvariantCultureIgnoreCase))
                {
                    sUrl = "https://www.dortero.cn/RECentral/recentral_product_downloads.php";
                }


                bool resultvalid = false;


                string splitString = "";


                try
                {
                    // The product is the text before the first underscore, and a name without one,
                    // or with an empty or blank product, returns an empty list. "recentral" is
                    // sent as "RECentral 4", so "recentral_v4_beta_update.xml" queries that
                    // product on tabs "2" and "5".
                    if (allstring.Contains("_"))
                    {
                        int index = allstring.IndexOf("_");
                        splitString = allstring.Substring(0, index);

                    }
                    else
                        return list_result;


                    if (splitString == "recentral")
                        splitString = "RECentral 4";


                    if (String.IsNullOrWhiteSpace(splitString))
                        return list_result;



                    // Runs the same per-tab POST loop as the device overload, but the tabs come
                    // from the file name, and both IsBeta and the recentral_v4 filter in ParseHTML
                    // see the whole file name.
                    for (int deviceIndex = 0; deviceIndex < GetDriverTab(allstring).Count; deviceIndex++)
                    {
                        using (var client = new WebClient())
                        {

                            var values = new NameValueCollection();


                            values["country_get"] = LanguageConverter(countryget);
                            values["Drivertab"] = GetDriverTab(allstring)[deviceIndex];
                            values["ProductID"] = splitString;
                            values["ok"] = "送出表單";

                            var response = client.UploadValues(sUrl, "POST", values);

                            var responseString = Encoding.UTF8.GetString(response);

                            int startIndex = responseString.IndexOf("{\"version\"");

                            if (startIndex >= 0)
                            {
                                responseString = responseString.Substring(startIndex, responseString.Length - startIndex);
                                resultvalid = true;
                            }
                            else
                                resultvalid = false;

                            if (resultvalid)
                                list_result.AddRange(ParseHTML(responseString, allstring));

                        }
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

            }
            return list_result;
        }
        #endregion
        #endregion

        /// <summary>
        /// Selects the source in the older ParseUpdateInfos overload: xml reads the file and http
        /// queries the web form.
        /// </summary>
        private enum Version : int
        {
            xml = 0,
            http = 1,
        }
    }
}
