// Stands in for the catalogue web service: products, details, asset list, translations, images and bundles from data/, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Text.Unicode;
using System.Threading.Tasks;

string port = Environment.GetEnvironmentVariable("CATALOGUE_PORT") ?? "5080";
int a = Array.IndexOf(args, "--port");
if (a >= 0 && a + 1 < args.Length) port = args[a + 1];
string data = Path.Combine(AppContext.BaseDirectory, "data");
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) };

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("catalogue: listening on http://127.0.0.1:" + port + "/");
while (true)
{
    var c = await listener.GetContextAsync();
    _ = Task.Run(() => Handle(c));
}

void Handle(HttpListenerContext c)
{
    string raw = c.Request.RawUrl;
    Console.WriteLine(c.Request.HttpMethod + " " + raw);
    int q = raw.IndexOf('?');
    string path = q < 0 ? raw : raw[..q];
    var query = (q < 0 ? "" : raw[(q + 1)..]).Split('&', StringSplitOptions.RemoveEmptyEntries)
        .Select(p => p.Split('=', 2)).Select(p => (k: WebUtility.UrlDecode(p[0]), v: p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "")).ToList();
    string host = "http://" + (c.Request.Headers["Host"] ?? "127.0.0.1:" + port);
    string type = "application/json; charset=utf-8";
    byte[] body = null;
    try
    {
        string[] s = path.Trim('/').Split('/');
        if (c.Request.HttpMethod != "GET") { }
        else if (path == "/assets/arvr_flatfile/products.json") body = File.ReadAllBytes(Path.Combine(data, "products.json"));
        else if (s is ["norvanix", _, "v1", "api", "products"]) body = Text(Details(Where(query, "global_id in"), host));
        else if (s is ["norvanix", "v1", "services", _, "arvr", "android" or "ios"]) body = Text(Assets(host));
        else if (path == "/norvanix/v1/api/translations") body = Text(Translations(Where(query, "language_code is"), query));
        else if (s is ["images", var img] && Safe(img) && File.Exists(Path.Combine(data, "images", img)))
        {
            body = File.ReadAllBytes(Path.Combine(data, "images", img));
            type = img.EndsWith(".png") ? "image/png" : "image/jpeg";
        }
        else if (s is ["assets", "bundles", var id] && Safe(id) && File.Exists(Path.Combine(data, "bundles", id)))
        {
            body = File.ReadAllBytes(Path.Combine(data, "bundles", id));
            type = "application/octet-stream";
        }
        c.Response.StatusCode = body == null ? 404 : 200;
        if (body == null) (type, body) = ("text/plain", Encoding.UTF8.GetBytes("not found"));
    }
    catch (Exception e)
    {
        Console.WriteLine("catalogue: " + e.Message);
        c.Response.StatusCode = 500;
        (type, body) = ("text/plain", Encoding.UTF8.GetBytes(e.Message));
    }
    try
    {
        c.Response.ContentType = type;
        c.Response.ContentLength64 = body.Length;
        c.Response.OutputStream.Write(body);
        c.Response.Close();
    }
    catch (Exception e)
    {
        Console.WriteLine("catalogue: " + e.Message);
    }
}

byte[] Text(JsonNode n) => Encoding.UTF8.GetBytes(n.ToJsonString(json));

JsonNode Load(string file) => JsonNode.Parse(File.ReadAllText(Path.Combine(data, file)));

bool Safe(string name) => Regex.IsMatch(name, @"^\w[\w.-]*$");

// The value of the first where=<clause> parameter, e.g. `global_id in "1","2"` gives `"1","2"`; null when absent.
string Where(List<(string k, string v)> query, string clause) =>
    query.Where(p => p.k == "where" && p.v.StartsWith(clause + " ")).Select(p => p.v[(clause.Length + 1)..]).FirstOrDefault();

JsonNode Details(string where, string host)
{
    var ids = where == null ? null : Regex.Matches(where, "\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToHashSet();
    var list = new JsonArray();
    foreach (var d in Load("details.json").AsArray())
    {
        if (ids != null && !ids.Contains((string)d["global_id"])) continue;
        foreach (string f in new[] { "thumbnail", "details_image" })
            if (d[f] is JsonValue v && ((string)v).StartsWith('/')) d[f] = host + (string)v;
        list.Add(d.DeepClone());
    }
    return list;
}

JsonNode Assets(string host)
{
    var list = Load("assets.json");
    list["config"]["asset_path"] = host + (string)list["config"]["asset_path"];
    foreach (var m in list["models"].AsArray())
    {
        string bundle = Path.Combine(data, "bundles", (string)m["product"]);
        m["checksum"] = File.Exists(bundle) ? Crc32(File.ReadAllBytes(bundle)) : 0;
    }
    return list;
}

JsonNode Translations(string language, List<(string k, string v)> query)
{
    var all = Load("translations.json").AsObject();
    var table = all[language?.Trim() ?? ""] ?? all["en_GB"];
    int limit = int.TryParse(query.Find(p => p.k == "limit").v, out int l) ? l : int.MaxValue;
    var list = new JsonArray();
    foreach (var kv in table.AsObject().Take(limit))
        list.Add(new JsonObject { ["key"] = kv.Key, ["value"] = kv.Value.DeepClone() });
    return list;
}

static long Crc32(byte[] bytes)
{
    uint c = 0xFFFFFFFF;
    foreach (byte b in bytes)
    {
        c ^= b;
        for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (uint)-(int)(c & 1));
    }
    return ~c;
}
