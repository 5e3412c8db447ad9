/*
 * Sends blocking HTTP requests with HttpWebRequest: a GET that returns the body, a GET that
 * returns only a redirect target for streams, and a form POST for login. Redirects are never
 * followed, so callers read the Location header from ResponseLocation right after the call. The
 * client id and secret live in static fields set by the constructor, so every instance and the
 * nested client classes share whichever values were passed last.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

namespace SoundCloud
{
    public class SoundCloudRequest : MonoBehaviour
    {

        public static string clientId;
        public static string clientSecret;
        /// <summary>
        /// Set-Cookie header of the last GET that got a response, or null when that response had
        /// none.
        /// </summary>
        public string ResponseCookies = string.Empty;
        /// <summary>
        /// Location header of the last GetRequest or PostRequest that got a response; each such
        /// request overwrites it.
        /// </summary>
        public string ResponseLocation = string.Empty;

        public SoundCloudRequest(string clientId, string clientSecret)
        {
            SoundCloudRequest.clientId = clientId;
            SoundCloudRequest.clientSecret = clientSecret;
        }

        /// <summary>
        /// Appends the client id as the only query and returns the Location header of the reply,
        /// i.e. where the stream redirects to. Empty input or a failed request gives an empty
        /// string.
        /// </summary>
        public string GetStreamUrl(string streamUrl)
        {
            if (string.IsNullOrEmpty(streamUrl))
            {
                return string.Empty;
            }

            if (streamUrl.Contains("https"))
            {
                // Replaces the process-wide certificate callback with one that accepts a
                // certificate only when there are no policy errors; it applies to every later
                // HTTPS request in the process.
                ServicePointManager.ServerCertificateValidationCallback =
                  (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            }

            var request = (HttpWebRequest)WebRequest.Create(streamUrl + "?client_id=" + clientId);
            request.UserAgent = "Mozilla/5.0 Firefox/1.0.7";
            // The timeout is in milliseconds, so each call can block the calling thread for up to
            // ten seconds.
            request.Timeout = 10000;
            request.AllowAutoRedirect = false;
            var location = string.Empty;
            try
            {
                var response = (HttpWebResponse)request.GetResponse();
                location = response.GetResponseHeader("Location");
                response.Close();
            }
            catch (WebException e)
            {
                Debug.LogWarning(e.Message);
                if (e.Response != null) e.Response.Close();
            }
            return location;
        }

        public string GetRequest(string url, string urlParams)
        {
            if (url.Contains("https"))
            {
                // Sets the same process-wide callback as GetStreamUrl.
                ServicePointManager.ServerCertificateValidationCallback =
                  (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            }

            // urlParams is joined after ?, so url must not carry a query of its own.
            var request = (HttpWebRequest)WebRequest.Create(url + "?" + urlParams);
            request.UserAgent = "Mozilla/5.0 Firefox/1.0.7";
            request.Timeout = 10000;
            request.AllowAutoRedirect = false;
            var json = string.Empty;
            try
            {
                var response = (HttpWebResponse)request.GetResponse();
                ResponseCookies = response.Headers.Get("Set-Cookie");

                var responseStream = response.GetResponseStream();
                var sr = new StreamReader(responseStream, Encoding.UTF8);



                // With redirects off, a 3xx reply is returned here instead of being followed, and
                // Resolve and Login depend on the Location header captured from it.
                ResponseLocation = response.GetResponseHeader("Location");
                json = sr.ReadToEnd();
                sr.Close();
            }
            catch (WebException e)
            {
                // Error statuses arrive as WebException; the body stays empty, and callers treat
                // an empty body as not found.
                Debug.LogWarning(e.Message);
                if (e.Response != null) e.Response.Close();
            }
            return json;
        }

        public string PostRequest(string url, string postData, string cookies = "")
        {
            if (url.Contains("https"))
            {
                ServicePointManager.ServerCertificateValidationCallback =
                    (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            }

            var request = (HttpWebRequest)WebRequest.Create(url);
            // The body is encoded with Encoding.Default, whose code page depends on the platform.
            var data = Encoding.Default.GetBytes(postData);

            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = "Mozilla/5.0 Firefox/1.0.7";
            request.ContentLength = data.Length;
            request.Timeout = 10000;
            request.AllowAutoRedirect = false;
            request.Referer = "https://soundcloud.com/connect?client_id=" + clientId + "&redirect_uri=http://zaltarel.com/&state=SoundCloud_Dialog_4c36f&response_type=token&scope=non-expiring&display=popup";
            // The default empty string sends an empty Cookie header.
            request.Headers.Set(HttpRequestHeader.Cookie, cookies);

            using (var stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }

            // Unlike GetRequest, nothing here is caught, so timeouts and error statuses throw to
            // the caller.
            var response = (HttpWebResponse)request.GetResponse();
            ResponseLocation = response.GetResponseHeader("Location");

            var rstream = response.GetResponseStream();
// ReSharper disable once AssignNullToNotNullAttribute
            var sr = new StreamReader(rstream);
            var res = sr.ReadToEnd();
            sr.Close();
            return res;
        }

        public void Print()
        {
            Debug.Log(clientId);
        }
    }
}
