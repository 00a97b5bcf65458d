// Stand-in for the CS2N online service: sign-in, user info, milestones, competition scores and downloads, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

public static class CS2NService
{
    const string host = "www.cs2n.org";
    const string forbidden = "403 Forbidden";
    const string notFound = "404 Not Found";
    const string badRequest = "400 Bad Request";

    class User
    {
        public string password, firstName, lastName;
        public readonly List<string> milestones = new List<string>();
        public readonly Dictionary<string, float> scores = new Dictionary<string, float>();
    }

    static readonly Dictionary<string, User> users = new Dictionary<string, User>();
    // issued access token -> user name
    static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
    // content name -> content id
    static readonly Dictionary<string, int> contentIds = new Dictionary<string, int>();
    // download id -> { version, url }, in the order added
    static readonly List<KeyValuePair<string, string[]>> downloads = new List<KeyValuePair<string, string[]>>();
    static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

    /// <summary>
    /// Answers the engine's web requests to the service's host.
    /// </summary>
    public static void Start()
    {
        WWW.RegisterHandler(host, Answer);
    }

    public static void Reset()
    {
        users.Clear();
        tokens.Clear();
        contentIds.Clear();
        downloads.Clear();
    }

    public static void AddUser(string username, string password, string firstName, string lastName)
    {
        users[username] = new User { password = password, firstName = firstName, lastName = lastName };
    }

    public static void AddMilestone(string username, string slug)
    {
        var milestones = users[username].milestones;
        if (!milestones.Contains(slug))
            milestones.Add(slug);
    }

    public static string[] Milestones(string username)
    {
        User user;
        return users.TryGetValue(username, out user) ? user.milestones.ToArray() : new string[0];
    }

    public static void SetScore(string username, string competition, float score)
    {
        users[username].scores[competition] = score;
    }

    /// <summary>
    /// The user's score in the competition, or null when there is none.
    /// </summary>
    public static float? Score(string username, string competition)
    {
        User user;
        float score;
        if (users.TryGetValue(username, out user) && user.scores.TryGetValue(competition, out score))
            return score;
        return null;
    }

    public static void AddDownload(string id, string version, string url)
    {
        downloads.RemoveAll(d => d.Key == id);
        downloads.Add(new KeyValuePair<string, string[]>(id, new[] { version, url }));
    }

    static void Answer(WWW www)
    {
        string path = new Uri(www.url).AbsolutePath.TrimEnd('/');
        if (path == "")
        {
            www.text = "<html><body>" + host + "</body></html>";
            return;
        }

        var form = new Dictionary<string, string>();
        string body = www.postData == null ? "" : Encoding.UTF8.GetString(www.postData);
        foreach (var pair in OAuth.Manager.ParseForm(body))
            form[pair.Key] = pair.Value;

        var oauth = AuthorizationFields(www.headers);
        // This stub only checks that a signature and a consumer key are present; it never
        // recomputes or compares the signature, and it does not check the timestamp or nonce. An
        // OAuth 1.0 server, by contrast, recomputes the HMAC-SHA1 signature from the request and
        // the shared secrets and rejects a request whose signature does not match. The token
        // secret issued below is not kept, so any request that names a known token passes.
        if (string.IsNullOrEmpty(Get(oauth, "oauth_signature")) || string.IsNullOrEmpty(Get(oauth, "oauth_consumer_key")))
        {
            www.error = forbidden;
            return;
        }

        if (path == "/api/remote_authenticate")
        {
            User known;
            if (!users.TryGetValue(Get(form, "username"), out known) || known.password != Get(form, "password"))
            {
                www.error = notFound;
                return;
            }
            string token = RandomHex(), secret = RandomHex();
            tokens[token] = Get(form, "username");
            www.text = "oauth_token=" + OAuth.Manager.UrlEncode(token) + "&oauth_token_secret=" + OAuth.Manager.UrlEncode(secret);
            return;
        }

        string username;
        User user;
        if (!tokens.TryGetValue(Get(oauth, "oauth_token"), out username) || !users.TryGetValue(username, out user))
        {
            www.error = forbidden;
            return;
        }

        string competition = Get(form, "competition");
        float score;
        switch (path)
        {
            case "/api/get_user_info":
                www.text = "<user><first_name>" + Escape(user.firstName) + "</first_name><last_name>" + Escape(user.lastName) + "</last_name></user>";
                break;
            case "/api/get_user_milestones.xml":
                www.text = MilestonesXml(user);
                break;
            case "/api/update_user_checkpoints":
                try
                {
                    var doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(Get(form, "checkpoints"));
                    foreach (XmlNode mark in doc.SelectNodes("checkpoints/checkpoint/events/*"))
                    {
                        if (mark.InnerText.Trim() == "1" && !user.milestones.Contains(mark.Name))
                            user.milestones.Add(mark.Name);
                    }
                    www.text = MilestonesXml(user);
                }
                catch (XmlException)
                {
                    www.error = badRequest;
                }
                break;
            case "/api/delete_user_milestones":
                user.milestones.Clear();
                www.text = MilestonesXml(user);
                break;
            case "/api/get_content_id.xml":
                string name = Get(form, "name");
                if (!contentIds.ContainsKey(name))
                    contentIds[name] = contentIds.Count + 1;
                www.text = "<content_id>" + contentIds[name] + "</content_id>";
                break;
            case "/api/get_user_competition_score.xml":
                www.text = "<score>" + (user.scores.TryGetValue(competition, out score) ? score.ToString(CultureInfo.InvariantCulture) : "") + "</score>";
                break;
            case "/api/update_user_competition_score.xml":
                float sent;
                if (competition == "" || !float.TryParse(Get(form, "score"), NumberStyles.Float, CultureInfo.InvariantCulture, out sent))
                {
                    www.error = badRequest;
                    break;
                }
                if (!user.scores.TryGetValue(competition, out score) || sent > score)
                    user.scores[competition] = score = sent;
                www.text = "<score>" + score.ToString(CultureInfo.InvariantCulture) + "</score>";
                break;
            case "/api/get_latest_content_download_version.xml":
                www.text = "<downloads>" + string.Concat(downloads.Select(d => "<download><id>" + Escape(d.Key) + "</id><version>" + Escape(d.Value[0]) + "</version></download>").ToArray()) + "</downloads>";
                break;
            case "/api/get_download_url":
                var download = downloads.FirstOrDefault(d => d.Key == Get(form, "download_id"));
                if (download.Value == null)
                    www.error = notFound;
                else
                    www.text = download.Value[1];
                break;
            case "/api/get_current_time":
                www.text = DateTime.Now.ToString("s");
                break;
            default:
                www.error = notFound;
                break;
        }
    }

    /// <summary>
    /// The fields of an <c>Authorization: OAuth k="v", ...</c> header, decoded.
    /// </summary>
    static Dictionary<string, string> AuthorizationFields(Hashtable headers)
    {
        var fields = new Dictionary<string, string>();
        string header = headers == null ? null : headers["Authorization"] as string;
        if (header == null || !header.StartsWith("OAuth "))
            return fields;
        foreach (Match m in Regex.Matches(header, "(\\w+)=\"([^\"]*)\""))
            fields[m.Groups[1].Value] = Uri.UnescapeDataString(m.Groups[2].Value);
        return fields;
    }

    static string Get(Dictionary<string, string> values, string name)
    {
        string value;
        return values.TryGetValue(name, out value) ? value : "";
    }

    static string MilestonesXml(User user)
    {
        return "<milestones>" + string.Concat(user.milestones.Select(slug => "<milestone><slug>" + Escape(slug) + "</slug><achieved>1</achieved></milestone>").ToArray()) + "</milestones>";
    }

    static string Escape(string text)
    {
        return SecurityElement.Escape(text ?? "");
    }

    static string RandomHex()
    {
        var bytes = new byte[16];
        random.GetBytes(bytes);
        return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
    }
}
