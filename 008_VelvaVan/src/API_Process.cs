/*
 * Fetches the reference lists that software is filtered by: countries, large and small categories,
 * operating systems, supported products and download-info types. API_GET chooses its base URL
 * once, when it is constructed, by reading the same per-user registry value as API_POST. Each Get
 * method appends its own query string plus the current tick count, calls Tools.Get, and
 * deserializes the JSON array into the matching model class. All six methods share one contract: 0
 * with the parsed list on success, or -1 with an empty list and the error text on failure. The
 * model classes at the end hold the reply fields as strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VelvaVan
{
    public class API_GET
    {
        private const string strApiUrl = "https://api.vendor.example/software/software_api.php";

        /// <summary>
        /// Each query asks the same recentral_show_info action for one list. Every constant ends in
        /// "v=", which the calling method completes with DateTime.Now.Ticks, so these strings must
        /// stay last in the URL.
        /// </summary>
        private const string strCountry = "?dortero_api=recentral_show_info&country=show&v=";
        private const string strBigClass = "?dortero_api=recentral_show_info&p_category=show&v=";
        private const string strSmallClass = "?dortero_api=recentral_show_info&p_category_s=show&v=";
        private const string strOs = "?dortero_api=recentral_show_info&os=show&v=";
        private const string strProduct = "?dortero_api=recentral_show_info&product=show&v=";

        /// <summary>
        /// Lists the ids of download-info types that Controller later turns into integers.
        /// </summary>
        private const string strDownloadInfo = "?dortero_api=recentral_show_info&show_download=show&v=";

        /// <summary>
        /// Set once in the constructor; when true, every Get method uses strTestServerApiUrl as its
        /// base. That base is joined directly to a query string starting with '?', so a test URL
        /// must not carry a query of its own.
        /// </summary>
        private bool bIsTestServer = false;
        private string strTestServerApiUrl = "";

        public API_GET()
        {
            strTestServerApiUrl = GetTestServerPath();
            bIsTestServer = string.IsNullOrWhiteSpace(strTestServerApiUrl) == false;
        }
        /// <summary>
        /// Does the same lookup as API_POST.GetTestServerPath: opens or creates the per-user key,
        /// reads API_SERVER with an empty default, and returns an empty string on any error.
        /// </summary>
        private string GetTestServerPath()
        {
            string path = "";
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\ServerInfo"))
                {
                    path = key.GetValue("API_SERVER", "").ToString();
                }
            }
            catch(Exception ex)
            {
                
            }

            return path;
        }

        /// <summary>
        /// Returns 0 with the parsed countries on success, or -1 with an empty list and the error
        /// text otherwise. The five methods below follow the same steps, each with its own query
        /// constant and model class.
        /// </summary>
        public int GetCounrtyTypeInfo(out List<cCountry> strResultList, out string strExMessage)
        {

            int nResultValue = -1;
            strExMessage = "";
            strResultList = new List<cCountry>();

            List<string> strResult = new List<string>();

            try
            {
                string strResultString;
                string strTempErrorMessage;

                // Appending the tick count makes each URL differ from the one before, so an HTTP
                // cache keyed on the URL cannot return an earlier reply. A URL built here ends in
                // "&country=show&v=" followed by the current ticks.
                int nGetResult = Tools.Get((bIsTestServer == true ? strTestServerApiUrl : strApiUrl) + strCountry + System.DateTime.Now.Ticks.ToString(), out strResultString, out strTempErrorMessage);

                if (nGetResult >= 0)
                {
                    // A body that is not a JSON array throws here and ends as -1. The literal null
                    // yields a null list with a return of 0, which is why Controller also checks
                    // for null.
                    strResultList = JsonConvert.DeserializeObject<List<cCountry>>(strResultString);
                }
                else
                {
                    // Sends a transport failure into the catch below, so Tools' message, which
                    // names the URL, becomes strExMessage.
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

        /// <summary>
        /// Fetches the large-category list with strBigClass; it has the same contract and failure
        /// handling as GetCounrtyTypeInfo.
        /// </summary>
        public int GetBigClassTypeInfo(out List<cClass> strResultList, out string strExMessage)
        {
            int nResultValue = -1;
            strExMessage = "";
            strResultList = new List<cClass>();

            List<string> strResult = new List<string>();

            try
            {
                string strResultString;
                string strTempErrorMessage;

                int nGetResult = Tools.Get((bIsTestServer == true ? strTestServerApiUrl : strApiUrl) + strBigClass + System.DateTime.Now.Ticks.ToString(), out strResultString, out strTempErrorMessage);

                if (nGetResult >= 0)
                {
                    strResultList = JsonConvert.DeserializeObject<List<cClass>>(strResultString);
                }
                else
                {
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

        /// <summary>
        /// Fetches the small-category list with strSmallClass; each returned row pairs an id with a
        /// category_s name.
        /// </summary>
        public int GetSmallClassTypeInfo(out List<cClass_s> strResultList, out string strExMessage)
        {
            int nResultValue = -1;
            strExMessage = "";
            strResultList = new List<cClass_s>();

            List<string> strResult = new List<string>();

            try
            {
                string strResultString;
                string strTempErrorMessage;

                int nGetResult = Tools.Get((bIsTestServer == true ? strTestServerApiUrl : strApiUrl) + strSmallClass + System.DateTime.Now.Ticks.ToString(), out strResultString, out strTempErrorMessage);

                if (nGetResult >= 0)
                {
                    strResultList = JsonConvert.DeserializeObject<List<cClass_s>>(strResultString);
                }
                else
                {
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

        /// <summary>
        /// Fetches the operating-system list with strOs; each returned row pairs an id with an os
        /// name.
        /// </summary>
        public int GetOsTypeInfo(out List<cSupportOsType> strResultList, out string strExMessage)
        {
            int nResultValue = -1;
            strExMessage = "";
            strResultList = new List<cSupportOsType>();

            List<string> strResult = new List<string>();

            try
            {
                string strResultString;
                string strTempErrorMessage;

                int nGetResult = Tools.Get((bIsTestServer == true ? strTestServerApiUrl : strApiUrl) + strOs + System.DateTime.Now.Ticks.ToString(), out strResultString, out strTempErrorMessage);

                if (nGetResult >= 0)
                {
                    strResultList = JsonConvert.DeserializeObject<List<cSupportOsType>>(strResultString);
                }
                else
                {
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
        

        /// <summary>
        /// Fetches the supported-product list. Controller caches the result, and GetProductUrl
        /// searches it by p_model to read web_url.
        /// </summary>
        public int GetSupportDeviceList(out List<cSupportProduct> strResultList, out string strExMessage)
        {
            int nResultValue = -1;
            strExMessage = "";
            strResultList = new List<cSupportProduct>();

            List<string> strResult = new List<string>();

            try
            {
                string strResultString;
                string strTempErrorMessage;

                int nGetResult = Tools.Get((bIsTestServer == true ? strTestServerApiUrl : strApiUrl) + strProduct + System.DateTime.Now.Ticks.ToString(), out strResultString, out strTempErrorMessage);

                if (nGetResult >= 0)
                {
                    strResultList = JsonConvert.DeserializeObject<List<cSupportProduct>>(strResultString);
                }
                else
                {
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

        /// <summary>
        /// Fetches the download-info types. Controller parses their id strings into integers after
        /// construction, dropping ids that do not parse.
        /// </summary>
        public int GetDownloadInfoType(out List<cDownloadInfoType> strResultList, out string strExMessage)
        {
            int nResultValue = -1;
            strExMessage = "";
            strResultList = new List<cDownloadInfoType>();

            List<string> strResult = new List<string>();

            try
            {
                string strResultString;
                string strTempErrorMessage;

                int nGetResult = Tools.Get((bIsTestServer == true ? strTestServerApiUrl : strApiUrl) + strDownloadInfo + System.DateTime.Now.Ticks.ToString(), out strResultString, out strTempErrorMessage);

                if (nGetResult >= 0)
                {
                    strResultList = JsonConvert.DeserializeObject<List<cDownloadInfoType>>(strResultString);
                }
                else
                {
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

    #region Class Device
    /// <summary>
    /// One row of the country reply. Controller matches country_abb, ignoring case, against the
    /// caller's country text and posts the matched abbreviation.
    /// </summary>
    public class cCountry
    {
        public string id = "";
        public string country_abb = "";
        public string country_name = "";
    }

    /// <summary>
    /// Field names match the JSON member names so that Json.NET maps them without attributes.
    /// Members absent from a reply keep their empty-string defaults instead of becoming null.
    /// </summary>
    public class cClass
    {
        public string id = "";
        public string category = "";
        public string date = "";
    }

    public class cClass_s
    {
        public string id = "";
        public string category_s = "";
        public string date = "";
    }

    /// <summary>
    /// Only p_model and web_url are read elsewhere in these files; each field defaults to an empty
    /// string when the reply omits it.
    /// </summary>
    public class cSupportProduct
    {
        public string id = "";
        public string p_name = "";
        public string p_model = "";
        public string web_url = "";
        public string d_pnpid = "";
        public string img = "";
        public string img_cn = "";
    }

    public class cSupportOsType
    {
        public string id = "";
        public string os = "";
    }

    /// <summary>
    /// id is parsed as an integer in the Controller constructor; show_d_name is carried along
    /// unparsed.
    /// </summary>
    public class cDownloadInfoType
    {
        public string id = "";
        public string show_d_name = "";
    }


    #endregion

}
