// Small stand-in for the Facebook SDK for .NET (namespace Facebook), which no registry here serves.
// Only the members that Services/FacebookService.cs calls. It sends plain HTTP requests to the Graph
// address with the access token and turns the JSON answer, with Newtonsoft.Json, into objects that
// the callers read through dynamic: an object becomes an ExpandoObject, an array a List<object>.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook
{
    public class FacebookClient
    {
        #region Props

        /// <summary>
        /// The Graph server every path is sent to. A test points it at a server on 127.0.0.1.
        /// </summary>
        public static string GraphAddress = "https://graph.facebook.com/";

        public string AccessToken { get; set; }

        #endregion

        #region Constructor

        public FacebookClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        #endregion

        #region Public Methods

        public object Get(string path)
        {
            return Get(path, null);
        }

        /// <summary>
        /// GET path?parameters&amp;access_token=...; parameters is an anonymous object or a dictionary.
        /// </summary>
        public object Get(string path, object parameters)
        {
            var values = ToDictionary(parameters);
            using (var web = new WebClient() { Encoding = Encoding.UTF8 })
            {
                return FromJson(web.DownloadString(Address(path) + "?" + QueryString(values)));
            }
        }

        /// <summary>
        /// POST as a form; with a FacebookMediaStream among the parameters as multipart/form-data.
        /// </summary>
        public object Post(string path, object parameters)
        {
            var values = ToDictionary(parameters);
            byte[] body;
            string contentType;

            if (values.Values.Any(v => v is FacebookMediaStream))
            {
                string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
                contentType = "multipart/form-data; boundary=" + boundary;
                body = Multipart(values, boundary);
            }
            else
            {
                contentType = "application/x-www-form-urlencoded";
                body = Encoding.ASCII.GetBytes(QueryString(values));
            }

            using (var web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = contentType;
                return FromJson(Encoding.UTF8.GetString(web.UploadData(Address(path), "POST", body)));
            }
        }

        public Task<object> PostTaskAsync(string path, object parameters)
        {
            return Task.Run(() => Post(path, parameters));
        }

        #endregion

        #region Private Methods

        private static string Address(string path)
        {
            return GraphAddress.TrimEnd('/') + "/" + (path ?? "").TrimStart('/');
        }

        /// <summary>
        /// The parameters as name/value pairs, with the access token added.
        /// </summary>
        private Dictionary<string, object> ToDictionary(object parameters)
        {
            var values = new Dictionary<string, object>();

            if (parameters is IDictionary<string, object> dictionary)
            {
                foreach (var pair in dictionary) values[pair.Key] = pair.Value;
            }
            else if (parameters != null)
            {
                foreach (var property in parameters.GetType().GetProperties())
                    values[property.Name] = property.GetValue(parameters, null);
            }

            if (!String.IsNullOrEmpty(AccessToken)) values["access_token"] = AccessToken;
            return values;
        }

        private static string Text(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string QueryString(Dictionary<string, object> values)
        {
            return String.Join("&", values.Where(v => v.Value != null)
                .Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(Text(v.Value))));
        }

        private static byte[] Multipart(Dictionary<string, object> values, string boundary)
        {
            using (var body = new MemoryStream())
            {
                Action<string> write = text => { var bytes = Encoding.UTF8.GetBytes(text); body.Write(bytes, 0, bytes.Length); };

                foreach (var pair in values.Where(v => v.Value != null))
                {
                    write("--" + boundary + "\r\n");
                    var media = pair.Value as FacebookMediaStream;
                    if (media == null)
                    {
                        write("Content-Disposition: form-data; name=\"" + pair.Key + "\"\r\n\r\n" + Text(pair.Value) + "\r\n");
                        continue;
                    }

                    write("Content-Disposition: form-data; name=\"" + pair.Key + "\"; filename=\"" + media.FileName + "\"\r\n");
                    write("Content-Type: " + (media.ContentType ?? "application/octet-stream") + "\r\n\r\n");
                    // The stream is read to its end and closed here: it is sent once.
                    using (var stream = media.Value)
                    {
                        if (stream != null) stream.CopyTo(body);
                    }
                    write("\r\n");
                }

                write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static object FromJson(string json)
        {
            if (String.IsNullOrWhiteSpace(json)) return null;

            // Dates stay strings, as the server sent them (FacebookService parses the birthday itself).
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return ToDynamic(JToken.ReadFrom(reader));
            }
        }

        private static object ToDynamic(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    IDictionary<string, object> expando = new ExpandoObject();
                    foreach (var property in ((JObject)token).Properties())
                        expando[property.Name] = ToDynamic(property.Value);
                    return expando;
                case JTokenType.Array:
                    return token.Select(ToDynamic).ToList();
                default:
                    return ((JValue)token).Value;
            }
        }

        #endregion
    }

    /// <summary>
    /// A file sent with FacebookClient.Post.
    /// </summary>
    public class FacebookMediaStream
    {
        public string ContentType { get; set; }

        public string FileName { get; set; }

        public Stream Value { get; private set; }

        public FacebookMediaStream SetValue(Stream value)
        {
            Value = value;
            return this;
        }
    }
}
