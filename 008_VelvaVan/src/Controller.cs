/*
 * Loads the API reference lists once and answers software and product-page queries from them.
 * Construction calls the six API_GET methods in a fixed order and throws on the first one that
 * fails or returns no rows, so every constructed Controller holds non-empty lists.
 * GetDeviceAllSupportSoftware builds a PostSearchFilter from a device id or name and a country
 * text, then posts it through API_POST. When the country resolves to "jp", it rewrites model names
 * in the results using the id tables below. GetProductUrl looks a model up in the cached product
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvaVan
{
    public class Controller
    {
        /// <summary>
        /// Both clients read the registry in their own constructors, which run before the
        /// Controller constructor body, so each picks its endpoint on its own.
        /// </summary>
        API_GET apiGet = new API_GET();
        API_POST apiPost = new API_POST();

        public List<cCountry> strCountryList = new List<cCountry>();
        public List<cClass> strBigClassList = new List<cClass>();
        public List<cClass_s> strSmallClassList = new List<cClass_s>();
        public List<cSupportOsType> strOsList = new List<cSupportOsType>();
        public List<cSupportProduct> strSupportProductList = new List<cSupportProduct>();
        private List<cDownloadInfoType> strDownloadInfoTypeList = new List<cDownloadInfoType>();
        /// <summary>
        /// Integer forms of the download-info type ids, rebuilt at the end of construction.
        /// </summary>
        public List<int> nDownloadInfoTypeList = new List<int>();

        private object objLock = new object();

        public Controller()
        {
            lock (objLock)
            {
                string strTempErrorMessage = "";

                // Country
                if (apiGet.GetCounrtyTypeInfo(out strCountryList, out strTempErrorMessage) < 0 || strCountryList == null || strCountryList.Count() <= 0)
                {
                    // The message appends the client's error text. That text is empty when the
                    // call returned 0 but produced a null or empty list.
                    throw new Exception("Init Fail, GetCounrtyTypeInfo Fail, " + strTempErrorMessage);
                }

                // Big Class
                if (apiGet.GetBigClassTypeInfo(out strBigClassList, out strTempErrorMessage) < 0 || strBigClassList == null || strBigClassList.Count() <= 0)
                {
                    throw new Exception("Init Fail, GetBigClassTypeInfo Fail, " + strTempErrorMessage);
                }

                // Small Class
                if (apiGet.GetSmallClassTypeInfo(out strSmallClassList, out strTempErrorMessage) < 0 || strSmallClassList == null || strSmallClassList.Count() <= 0)
                {
                    throw new Exception("Init Fail, GetSmallClassTypeInfo Fail, " + strTempErrorMessage);
                }

                // Os
                if (apiGet.GetOsTypeInfo(out strOsList, out strTempErrorMessage) < 0 || strOsList == null || strOsList.Count() <= 0)
                {
                    throw new Exception("Init Fail, GetOsTypeInfo Fail, " + strTempErrorMessage);
                }

                // Product
                if (apiGet.GetSupportDeviceList(out strSupportProductList, out strTempErrorMessage) < 0 || strSupportProductList == null || strSupportProductList.Count() <= 0)
                {
                    throw new Exception("Init Fail, GetSupportDeviceList Fail, " + strTempErrorMessage);
                }

                // Download Info Type
                if (apiGet.GetDownloadInfoType(out strDownloadInfoTypeList, out strTempErrorMessage) < 0 || strDownloadInfoTypeList == null || strDownloadInfoTypeList.Count() <= 0)
                {
                    throw new Exception("Init Fail, GetDownloadInfoType Fail, " + strTempErrorMessage);
                }

                // Ids that do not parse as integers are skipped, so ids "1", "2" and "a" give [1,
                // 2]. This list can therefore be empty even though the type list was not.
                nDownloadInfoTypeList = new List<int>();
                this.strDownloadInfoTypeList.ForEach(delegate(cDownloadInfoType o)
                {
                    int nTemp = 0;
                    if (int.TryParse(o.id, out nTemp))
                    {
                        this.nDownloadInfoTypeList.Add(nTemp);
                    }
                });
            }
        }

        /// <summary>
        /// Returns -1 only when an exception escapes the steps here. A failed POST shows up as an
        /// empty strResultList with a return value of 0, because GetReturnDetialInfo reports its
        /// failures through its own return code and message.
        /// </summary>
        public int GetDeviceAllSupportSoftware(out List<ReturnDetialInfo> strResultList, string strDeviceId, string strDeviceName, string strCountry)
        {
            int nReturnValue = -1;
            string strTempErrorMessage = "";

            strResultList = new List<ReturnDetialInfo>();


            PostSearchFilter searhFilter = new PostSearchFilter();

            // An id of "-1", or a blank id, means no id was given, so the filter searches by model
            // name. Otherwise it searches by id and leaves p_model unset, and unset fields are not
            // posted.
            if (strDeviceId == "-1" || string.IsNullOrWhiteSpace(strDeviceId))
            {

                searhFilter.p_model = strDeviceName;
            }
            else
            {
                searhFilter.p_id = strDeviceId;
            }

            try
            {
                bool bIsJapan = false;
                // Takes the first country, in list order, whose abbreviation occurs anywhere in
                // strCountry, ignoring case; for example, "JP" matches an abbreviation of "jp".
                // With no match the filter carries no country. A null strCountry throws here, and
                // the method returns -1.
                var strJapanInfo = this.strCountryList.FirstOrDefault(x => strCountry.ToLower().Contains(x.country_abb.ToLower()));
                if(strJapanInfo != null)
                {
                    searhFilter.country = strJapanInfo.country_abb;
                    bIsJapan = searhFilter.country.Equals("jp", StringComparison.InvariantCultureIgnoreCase);
                }

                apiPost.GetReturnDetialInfo(searhFilter, out strResultList, out strTempErrorMessage);

                // Modify: 20170707(v1.8.0.66) - Jp device model name 'C988' change to 'GC550 PLUS'/'GARVIDEX-C878 PLUS'.
                if(bIsJapan == true)
                {
                    // Only results for a country abbreviation equal to "jp", ignoring case, go
                    // through the name rewrite.
                    strResultList = this.TransferJpDeviceName(strResultList);
                }

                
                nReturnValue = 0;
            }
            catch (Exception e)
            {
                strTempErrorMessage = e.Message;
            }

            return nReturnValue;
        }

        /// <summary>
        /// Posts a filter whose only fields are p_id "23" and the default dortero_api. Returns 0
        /// unless an exception escapes, and gives an empty list if the request failed.
        /// </summary>
        public int GetAssistCentralNewestFileInfo(out List<ReturnDetialInfo> strResultList)
        {
            int nReturnValue = -1;
            string strTempErrorMessage = "";

            strResultList = new List<ReturnDetialInfo>();

            PostSearchFilter searhFilter = new PostSearchFilter()
            {
                p_id = "23"
            };


            try
            {
                apiPost.GetReturnDetialInfo(searhFilter, out strResultList, out strTempErrorMessage);
                nReturnValue = 0;
            }
            catch (Exception e)
            {
                strTempErrorMessage = e.Message;
            }


            return nReturnValue;
        }

        // Modify: 20170707(v1.8.0.66) - Jp device model name 'C988' change to 'GC550 PLUS'/'GARVIDEX-C878 PLUS'.
        public List<string> JpOldVersionDeviceNeedTransferNameByIdList = new List<string>(){
            {"3"},
            {"5"},
            {"11"},
            {"12"},
        };

        /// <summary>
        /// Replacement model names keyed by p_id. Its keys match the id list above, so every id
        /// that passes that list check finds an entry here.
        /// </summary>
        public Dictionary<string, string> JpOldVersionDeviceNeedTransferNameByIdDictionary = new Dictionary<string, string>(){
            {"3", "GC550 PLUS"},
            {"5", "C988"},
            {"11", "GARVIDEX-C878 PLUS"},
            {"12", "GARVIDEX-C878 PLUS"},
        };
        public Dictionary<string, string> JpOldVersionDeviceNeedTransferNameByNameDictionary = new Dictionary<string, string>(){
            {"GC551", "GC550 PLUS"},
            {"GC570", "C988"},
            {"GC510", "GARVIDEX-C878 PLUS"},
            {"GC513", "GARVIDEX-C878 PLUS"},
        };
        /// <summary>
        /// Returns a new list holding the same objects, so the rewrite also shows through the input
        /// list. For each entry whose p_id is in the id list, every occurrence of its old p_model
        /// inside description is replaced by the mapped name, and p_model becomes that name. For
        /// example, p_id "3" with p_model "M" and description "For M" ends with both set to the
        /// name mapped for "3". A null description or an empty or null p_model throws before any
        /// change, and the inner catch skips that entry.
        /// </summary>
        private List<ReturnDetialInfo> TransferJpDeviceName(List<ReturnDetialInfo> oInputList)
        {
            List<ReturnDetialInfo> oOutputList = new List<ReturnDetialInfo>(oInputList);
            try
            {
                foreach(ReturnDetialInfo oInfo in oOutputList)
                {
                    if(this.JpOldVersionDeviceNeedTransferNameByIdList.Contains(oInfo.p_id))
                    {
                        try
                        {
                            string strOld = oInfo.p_model;
                            oInfo.description = oInfo.description.Replace(strOld, this.JpOldVersionDeviceNeedTransferNameByIdDictionary[oInfo.p_id]);
                            oInfo.p_model = oInfo.p_model.Replace(strOld, this.JpOldVersionDeviceNeedTransferNameByIdDictionary[oInfo.p_id]);
                        }
                        catch { }
                    }
                }
            }
            catch
            {

            }

            return oOutputList;
        }


        /// <summary>
        /// Starts from a page URL made by appending the model name to a fixed base. It swaps in the
        /// web_url of the first cached product whose p_model equals the name, ignoring case. A
        /// product with a null p_model reached before a match throws, and the catch keeps the
        /// default URL.
        /// </summary>
        public string GetProductUrl(string strDeviceModelName)
        {
            string url = "https://www.vendor.example/product-detail/" + strDeviceModelName;
            
            try
            {
                var info = this.strSupportProductList.FirstOrDefault(x => x.p_model.Equals(strDeviceModelName, StringComparison.InvariantCultureIgnoreCase));
                if(info != null)
                {
                    url = info.web_url;
                }
            }
            catch(Exception ex)
            {

            }

            return url;
        }
    }
}
