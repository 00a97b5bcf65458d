// Stand-in for the OAuth 1.0 client library: signs requests with HMAC-SHA1 (RFC 5849) and acquires an access token.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace OAuth
{
    public class Manager
    {
        static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        // consumer_key, consumer_secret, token, token_secret
        readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public string this[string name]
        {
            set { fields[name] = value; }
        }

        string Field(string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : "";
        }

        // Percent-encodes all but the unreserved characters (RFC 5849 3.6): UTF-8, upper-case hex.
        public static string UrlEncode(string value)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                if ((b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9') || b == '-' || b == '.' || b == '_' || b == '~')
                    sb.Append((char)b);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        // The decoded name/value pairs of a form body or URL query.
        internal static List<KeyValuePair<string, string>> ParseForm(string data)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            foreach (string pair in (data ?? "").Split('&'))
            {
                if (pair.Trim('\0').Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                pairs.Add(new KeyValuePair<string, string>(Decode(name), Decode(value)));
            }
            return pairs;
        }

        static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        public string GenerateAuthzHeader(string url, string postData, string method)
        {
            var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal);
            oauth["oauth_consumer_key"] = Field("consumer_key");
            oauth["oauth_nonce"] = Nonce();
            oauth["oauth_signature_method"] = "HMAC-SHA1";
            oauth["oauth_timestamp"] = ((long)(DateTime.UtcNow - epoch).TotalSeconds).ToString();
            if (Field("token") != "")
                oauth["oauth_token"] = Field("token");
            oauth["oauth_version"] = "1.0";

            var uri = new Uri(url);
            var parameters = oauth.ToList();
            parameters.AddRange(ParseForm(uri.Query.TrimStart('?')));
            parameters.AddRange(ParseForm(postData));
            oauth["oauth_signature"] = Signature(method, uri, parameters, Field("consumer_secret"), Field("token_secret"));

            return "OAuth " + string.Join(", ", oauth.Select(p => p.Key + "=\"" + UrlEncode(p.Value) + "\"").ToArray());
        }

        // RFC 5849 3.4: HMAC-SHA1 of method, base URI and sorted encoded parameters, keyed by both secrets.
        internal static string Signature(string method, Uri uri, IEnumerable<KeyValuePair<string, string>> parameters, string consumerSecret, string tokenSecret)
        {
            string baseUri = uri.Scheme.ToLowerInvariant() + "://" + uri.Host.ToLowerInvariant() + (uri.IsDefaultPort ? "" : ":" + uri.Port) + uri.AbsolutePath;
            var normalized = parameters
                .Select(p => new KeyValuePair<string, string>(UrlEncode(p.Key), UrlEncode(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal)
                .ThenBy(p => p.Value, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value);
            string baseString = method.ToUpperInvariant() + "&" + UrlEncode(baseUri) + "&" + UrlEncode(string.Join("&", normalized.ToArray()));
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(UrlEncode(consumerSecret) + "&" + UrlEncode(tokenSecret))))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
        }

        static string Nonce()
        {
            var bytes = new byte[16];
            random.GetBytes(bytes);
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }

        // Posts the signed form; on success keeps the returned token and secret for later requests.
        public void AcquireAccessToken(string url, string postData, Action<string> onSuccess, Action<string> onError)
        {
            var headers = new Hashtable();
            headers["Authorization"] = GenerateAuthzHeader(url, postData, "POST");
            headers["Content-Type"] = "application/x-www-form-urlencoded";
            var www = new WWW(url, Encoding.UTF8.GetBytes(postData ?? ""), headers);
            // The engine's WWW has its answer by the time the constructor returns.
            if (!www.isDone)
            {
                onError("request to " + url + " did not finish");
                return;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                onError(www.error);
                return;
            }

            var response = ParseForm(www.text);
            var token = response.FirstOrDefault(p => p.Key == "oauth_token").Value;
            var secret = response.FirstOrDefault(p => p.Key == "oauth_token_secret").Value;
            if (string.IsNullOrEmpty(token) || secret == null)
            {
                onError("no access token in response: " + www.text);
                return;
            }
            fields["token"] = token;
            fields["token_secret"] = secret;
            onSuccess(www.text);
        }
    }
}
