/*
 * Posts a search filter to the software API and turns the JSON reply into a list of software
 * entries. API_POST picks its endpoint once, when it is constructed: it uses a per-user registry
 * value if one is set and the fixed URL otherwise. GetReturnDetialInfo serializes a
 * PostSearchFilter to JSON and passes it to Tools.MultipartFormDataPost, which sends each JSON
 * member as a form field. The reply is deserialized into ReturnDetialInfo objects.
 * ReturnDetialInfo parses two comma-separated string fields into integer lists whenever they are
 * assigned, so callers can read either form.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvaVan
{
    public class API_POST
    {
        private const string strApiUrl = "https://api.vendor.example/software/software_api.php";

        /// <summary>
        /// Set once in the constructor; when true, every request from this instance goes to
        /// strTestServerApiUrl instead of strApiUrl.
        /// </summary>
        private bool bIsTestServer = false;
        private string strTestServerApiUrl = "";

        public API_POST()
        {
            strTestServerApiUrl = GetTestServerPath();
            // Any non-blank registry value switches this instance to the test endpoint; a blank,
            // missing or unreadable value keeps the fixed URL.
            bIsTestServer = string.IsNullOrWhiteSpace(strTestServerApiUrl) == false;
        }
        private string GetTestServerPath()
        {
            string path = "";
            try
            {
                // CreateSubKey opens the key or creates it if it is absent, and a missing
                // API_SERVER value yields the empty default. Any registry error is caught, so the
                // caller always gets a string, possibly empty.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\ServerInfo"))
                {
                    path = key.GetValue("API_SERVER", "").ToString();
                }
            }
            catch (Exception ex)
            {

            }

            return path;
        }

        /// <summary>
        /// Returns 0 on success and -1 on failure, with the reason in strExMessage. strResultList
        /// starts as an empty list and is replaced only when the reply is parsed.
        /// </summary>
        public int GetReturnDetialInfo(PostSearchFilter searchFilter, out List<ReturnDetialInfo> strResultList, out string strExMessage)
        {
            int nResultValue = -1;
            strExMessage = "";
            strResultList = new List<ReturnDetialInfo>();
            List<string> strResult = new List<string>();

            try
            {
                string strResultString;
                string strTempErrorMessage;

                var serializeSettings = new JsonSerializerSettings();
                // Unset filter fields are left out of the JSON, so only the fields a caller
                // assigned, plus dortero_api, become form fields; a filter with only p_id set to
                // "23" serializes to just dortero_api and p_id.
                serializeSettings.NullValueHandling = NullValueHandling.Ignore;

                int nPostResult = Tools.MultipartFormDataPost((bIsTestServer == true ? strTestServerApiUrl : strApiUrl), JsonConvert.SerializeObject(searchFilter, serializeSettings), out strResultString, out strTempErrorMessage);

                if (nPostResult >= 0)
                {
                    // A reply that is not a JSON array of objects throws here and ends in the
                    // catch with -1. A reply of the JSON literal null leaves the list null while
                    // the method still returns 0.
                    strResultList = JsonConvert.DeserializeObject<List<ReturnDetialInfo>>(strResultString);
                }
                else
                {
                    // Moves a transport failure onto the same catch path, so the Tools error text,
                    // which includes the URL and parameters, reaches strExMessage.
                    throw new Exception(strTempErrorMessage);
                }

                nResultValue = 0;
            }
            catch (Exception e)
            {
                strExMessage = e.Message;
            }

            return nResultValue;
        }
    }

    public class PostSearchFilter
    {
        /// <summary>
        /// The getter never returns null or blank, because the setter turns either of them into the
        /// default "recentral"; the private backing field is not serialized, but this property is.
        /// </summary>
        public string dortero_api
        {
            get
            {
                return m_dortero_api;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    m_dortero_api = "recentral";
                }
                else
                {
                    m_dortero_api = value;
                }
            }
        }
        private string m_dortero_api = "recentral";
        /// <summary>
        /// These fields start as null and are omitted from the posted JSON unless a caller assigns
        /// them.
        /// </summary>
        public string os;
        public string p_id;
        public string p_model;
        public string type_os;
        public string show_beta;
        public string country;
        public string p_category;
        public string p_category_s;
        public string show_download;
    }
   
    public class ReturnDetialInfo
    {
        public string version = "";
        public string os = "";
        public string description = "";
        public string download_global = "";
        public string download_ftp = "";
        public string zip_name = "";
        public string url = "";
        private string m_show_download = "";
        /// <summary>
        /// Setting a different value rebuilds ShowDownloadList from the comma-separated parts and
        /// skips parts that are not integers: "1,2,x" gives [1, 2], and null gives an empty list.
        /// Assigning the current value leaves the list as it is.
        /// </summary>
        public string show_download{
            get 
            {
                return this.m_show_download;
            }
            set
            {
                if(value != this.m_show_download)
                {
                    this.m_show_download = value;
                    ShowDownloadList = new List<int>();
                    var strTemp = (this.m_show_download ?? "").Split(',');
                    if(strTemp != null && strTemp.Count() > 0)
                    {
                        strTemp.ToList().ForEach(o => { 
                            int nTemp = 0;
                            if(int.TryParse(o, out nTemp))
                            {
                                this.ShowDownloadList.Add(nTemp);
                            } });
                    }
                }
            }
        }
        public string show_date = "";
        public string p_id = "";
        public string p_name = "";
        public string p_model = "";
        public string p_category = "";
        private string m_p_category_s = "";
        /// <summary>
        /// Works like show_download but fills SmallCategoryList. Json.NET assigns through this
        /// setter during deserialization, so parsed entries arrive with the list already built.
        /// </summary>
        public string p_category_s 
        {
            get
            {
                return this.m_p_category_s;
            }
            set
            {
                if (this.m_p_category_s != value)
                {
                    this.m_p_category_s = value;
                    SmallCategoryList = new List<int>();
                    var strTemp = (this.m_p_category_s ?? "").Split(',');
                    if (strTemp != null && strTemp.Count() > 0)
                    {
                        strTemp.ToList().ForEach(o =>
                        {
                            int nTemp = 0;
                            if (int.TryParse(o, out nTemp))
                            {
                                this.SmallCategoryList.Add(nTemp);
                            }
                        });
                    }
                }
            }
        }
        public string country = "";
        public string type_os = "";
        public string show_beta = "";
        public string teach_url = "";
        public string status = "";
        public string system_install_name = "";

        /// <summary>
        /// Kept in step with show_download only through that property's setter; changing this list
        /// directly does not change show_download.
        /// </summary>
        public List<int> ShowDownloadList = new List<int>();

        public List<int> SmallCategoryList = new List<int>();
    }
}
