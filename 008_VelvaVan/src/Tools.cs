/*
 * Sends HTTP requests with HttpWebRequest and returns the reply body as text, reporting failure
 * through a return code and a message instead of exceptions. Get and Post set a 10-second timeout
 * and write or read the body directly. MultipartFormDataPost turns a flat JSON object into a
 * multipart/form-data body with GetMultipartFormData, sends it through PostForm, and reads the
 * reply the same way. Each public method returns 0 with the body when nothing throws. On any
 * exception, including the WebException raised for error status codes, it returns -1 with an error
 * text naming the URL.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;


namespace VelvaVan
{
    internal class Tools
    {
        /// <summary>
        /// UTF-8 encodes both request bodies and multipart part headers; byte counts are taken with
        /// the same encoding, so they match the bytes written.
        /// </summary>
        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// HttpWebRequest POST。
        /// </summary>
        /// <param name="targetUrl">網址</param>
        /// <param name="parame"> 參數</param>
        /// <param name="strResultString"> 回傳結果字串</param>
        /// <param name="strErrorMessage">錯誤訊息</param>
        /// <returns>成功回傳0，失敗回傳 -1</returns>
        public static int Post(string targetUrl, string parame, out string strResultString, out string strErrorMessage)
        {
            int nResultValue = -1;
            strErrorMessage = "";
            strResultString = "";

            try
            {
                // The parameter string is sent as-is, UTF-8 encoded, as the whole request body
                // under the content type set below.
                byte[] bytes = encoding.GetBytes(parame);

                HttpWebRequest request = WebRequest.Create(targetUrl) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=----WebKitFormBoundaryeBPFW7ju8Aq6mQEa";
                // A 10,000 ms limit; when it expires, GetResponse or GetRequestStream throws and
                // the method returns -1.
                request.Timeout = 10000;
                request.ContentLength = bytes.Length;

                using (Stream requestBody = request.GetRequestStream())
                {
                    requestBody.Write(bytes, 0, bytes.Length);
                }

                // GetResponse throws WebException for error status codes as well as for network
                // failures, so only a successful reply reaches ReadToEnd.
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        strResultString = sr.ReadToEnd();
                    }
                }

                nResultValue = 0;
            }
            catch (Exception ex)
            {
                // The error text carries the full parameter string and the URL alongside the
                // exception message, so the caller can log exactly what was sent.
                strErrorMessage = "Post\r\n targetUrl=" + targetUrl + "\r\n parame=" + parame + "\r\n ex:" + ex.Message;
            }

            return nResultValue;
        }


        /// <summary>
        /// HttpWebRequest GET。
        /// </summary>
        /// <param name="targetUrl">網址</param>
        /// <param name="strResultString"> 回傳結果字串</param>
        /// <param name="strErrorMessage">錯誤訊息</param>
        /// <returns>成功回傳0，失敗回傳 -1</returns>
        public static int Get(string targetUrl, out string strResultString, out string strErrorMessage)
        {
            int nResultValue = -1;
            strErrorMessage = "";
            strResultString = "";

            try
            {
                HttpWebRequest request = WebRequest.Create(targetUrl) as HttpWebRequest;
                request.Method = "GET";
                request.ContentType = "application/x-www-form-urlencoded";
                // A 10,000 ms limit, the same as Post; a timeout ends in the catch with -1.
                request.Timeout = 10000;


                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        strResultString = sr.ReadToEnd();
                    }
                }

                nResultValue = 0;
            }
            catch (Exception ex)
            {
                strErrorMessage = "Get\r\n targetUrl=" + targetUrl + "\r\n ex:" + ex.Message;
            }

            return nResultValue;
        }
        
        /// <summary>
        /// parame must be a JSON object whose values all convert to strings; a nested object or
        /// array makes the conversion throw, and the method returns -1. Unlike Post and Get, no
        /// timeout is set here, so HttpWebRequest's default applies.
        /// </summary>
        public static int MultipartFormDataPost(string targetUrl, string parame, out string strResultString, out string strErrorMessage)
        {
            int nResultValue = -1;
            strErrorMessage = "";
            strResultString = "";

            try
            {
                // A fresh GUID in N format (32 hex digits) after ten dashes gives a boundary that
                // is unlikely to appear inside any field value.
                string strBoundary = string.Format("----------{0:N}", Guid.NewGuid());
                string strContentType = "multipart/form-data; boundary=" + strBoundary;
                var formData = GetMultipartFormData(JsonConvert.DeserializeObject<Dictionary<string, string>>(parame), strBoundary);

                using (HttpWebResponse response = PostForm(targetUrl, "", strContentType, formData))
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        strResultString = sr.ReadToEnd();
                    }
                }

                nResultValue = 0;
            }
            catch (Exception ex)
            {
                strErrorMessage = "Post\r\n targetUrl=" + targetUrl + "\r\n parame=" + parame + "\r\n ex:" + ex.Message;
            }

            return nResultValue;
        }

        private static HttpWebResponse PostForm(string postUrl, string userAgent, string contentType, byte[] formData)
        {
            HttpWebRequest request = WebRequest.Create(postUrl) as HttpWebRequest;

            // WebRequest.Create returns a non-HTTP request type for other URL schemes, which the
            // as-cast turns into null.
            if (request == null)
            {
                throw new NullReferenceException("request is not a http request");
            }

            // Set up the request properties.
            request.Method = "POST";
            request.ContentType = contentType;
            if(string.IsNullOrWhiteSpace(userAgent) == false)
            {
                request.UserAgent = userAgent;
            }
            request.CookieContainer = new CookieContainer();
            // ContentLength must equal the bytes written below, or the request stream refuses the
            // write or the send.
            request.ContentLength = formData.Length;

            // Send the form data to the request.
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(formData, 0, formData.Length);
                requestStream.Close();
            }

            // The caller owns the returned response and must dispose it, as MultipartFormDataPost
            // does with its using block.
            return request.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// Each dictionary entry becomes one part: "--" plus the boundary, a Content-Disposition
        /// line naming the field, a blank line, then the value, with keys and values inserted
        /// unescaped. With boundary B and fields a=1 and b=2, the body is "--B", the header for a,
        /// a blank line, "1", CRLF, then the same for b with "2", and finally CRLF "--B--" CRLF. An
        /// empty dictionary yields only that closing line.
        /// </summary>
        private static byte[] GetMultipartFormData(Dictionary<string, string> postParameters, string boundary)
        {
            Stream formDataStream = new System.IO.MemoryStream();
            bool needsCLRF = false;

            foreach (var param in postParameters)
            {
                // Add a CRLF to allow multiple parameters to be added.
                // Skip it on the first parameter, add it to subsequent parameters.
                if (needsCLRF)
                    formDataStream.Write(encoding.GetBytes("\r\n"), 0, encoding.GetByteCount("\r\n"));

                needsCLRF = true;
                string postData = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}",
                                                    boundary,
                                                    param.Key,
                                                    param.Value);

                formDataStream.Write(encoding.GetBytes(postData), 0, encoding.GetByteCount(postData));

            }

            // Add the end of the request.  Start with a newline
            string footer = "\r\n--" + boundary + "--\r\n";
            // The closing delimiter starts with the CRLF that ends the last value, and its
            // trailing "--" marks the end of the body.
            formDataStream.Write(encoding.GetBytes(footer), 0, encoding.GetByteCount(footer));

            // Dump the Stream into a byte[]
            formDataStream.Position = 0;
            // The stream was rewound to position 0, so this single Read copies the whole buffer
            // into the array.
            byte[] formData = new byte[formDataStream.Length];
            formDataStream.Read(formData, 0, formData.Length);
            formDataStream.Close();

            return formData;
        }

    }
}
