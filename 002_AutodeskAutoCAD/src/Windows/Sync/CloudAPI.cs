/*
 * Builds signed HTTP requests for a cloud storage API and uses one to clone comments from a source
 * file onto a destination file. CloneComment resolves the base URL through InitStorageUrl, appends
 * the endpoint path and gets a signed request from CreateHttpRequestWithAutoCADoAuth. It returns
 * true only for status 200.
 */
using System;
using System.IO;
using System.Text;
using System.Net;

using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.Windows.Sync
{
    public class CloudAPI
    {
        /// <summary>
        /// Base URL, chosen once: InitStorageUrl returns early after the first non-empty
        /// assignment, so a later server switch does not change it.
        /// </summary>
        private static String storageApiUrl = null;

        static CloudAPI()
        {
        }

        static void InitStorageUrl()
        {
            if (!string.IsNullOrEmpty(storageApiUrl))
                return;

            // The default is replaced only when WSUtils reports the staging server.
            storageApiUrl = "https://api.cloud.example/";
            if (WSUtils.GetServer() == WSUtils.Server.SERVER_STAGING)
            {
                storageApiUrl = "https://api-staging.cloud.example/";
            }
        }

        /// <summary>
        /// A null or empty id returns false without sending a request. The destination id goes into
        /// the path and the source id into the x-ads-clone-id header.
        /// </summary>
        public static Boolean CloneComment(String source, String destination)
        {
            if (String.IsNullOrEmpty(source)|| String.IsNullOrEmpty(destination))
                return false;

            InitStorageUrl();

            StringBuilder cloneAccessUrl = new StringBuilder();
            cloneAccessUrl.Append(storageApiUrl);
            cloneAccessUrl.Append("comment/v1/user/@me/file/");
            cloneAccessUrl.Append(destination);
            cloneAccessUrl.Append("/clone");
            String url = cloneAccessUrl.ToString();

            HttpWebRequest request = CreateHttpRequestWithAutoCADoAuth(url, "POST");
            if (request == null)
                return false;

            // 60000 ms, a 60-second limit.
            request.Timeout = 60000;
            request.Headers["x-ads-clone-id"] = source;
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                int statusCode = Convert.ToInt32(response.StatusCode);
                if (statusCode == 200)
                    return true;
            }

            return false;
        }

        static HttpWebRequest CreateHttpRequestWithAutoCADoAuth(String url, String httpmethod)
        {
            WebServiceRequestParam[] parameters = new WebServiceRequestParam[] { };

            HttpMethod method = HttpMethod.GET;
            // Method names match case-insensitively. Anything other than POST, PUT or DELETE is
            // signed as GET, while the request itself still uses the given name in upper case.
            if (String.Compare(httpmethod, "POST", true) == 0)
                method = HttpMethod.POST;
            else if (String.Compare(httpmethod, "PUT", true) == 0)
                method = HttpMethod.PUT;
	        else if (String.Compare(httpmethod, "DELETE", true) == 0)
                method = HttpMethod.DELETE;

            String oauth = WSUtils.SignRequest(url, parameters, method, WebServiceRequestParsingMode.Header, String.Empty, String.Empty);

            UriBuilder uriBuilder = new UriBuilder(url);
            HttpWebRequest requ = WebRequest.Create(uriBuilder.Uri) as HttpWebRequest;
            requ.Method = httpmethod.ToString().ToUpperInvariant();

            requ.Headers["Authorization"] = oauth;
            requ.UserAgent = "AutoCAD";

            return requ;
        }
    }
}
