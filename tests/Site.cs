using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A page of the running site, posted back as a browser does.</summary>
class Site
{
    static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/01_FrmPayAuth/") };
    public string Html;

    public static Site Get(string page)
    {
        return new Site { Html = Http.GetStringAsync(page).Result };
    }

    /// <summary>Modify.aspx as a row's link on Default.aspx opens it.</summary>
    public static Site Open(string applyNo, string formStatus = "Update")
    {
        var keys = Get("Default.aspx").Post("btnSearch", "ddltsbKind", "").Cells("value=\"(\\{.*?)\"").First(k => k.Contains(applyNo));
        return Get("Modify.aspx?FormStatus=" + formStatus + "&tsbKind=" + keys.Substring(12, 1) + "&Keys=" + Uri.EscapeDataString(keys));
    }

    /// <summary>Posts every field of the form as a click on the button, with the name/value changes.</summary>
    public Site Post(string button, params string[] changes)
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
            if (Attr(input.Value, "name") != null && Attr(input.Value, "type") != "submit")
                fields[Attr(input.Value, "name")] = Attr(input.Value, "value") ?? "";
        foreach (Match select in Regex.Matches(Html, "<select name=\"(.*?)\""))
            fields[select.Groups[1].Value] = Selected(select.Groups[1].Value);
        fields[button] = "";
        for (int i = 0; i < changes.Length; i += 2)
            fields[changes[i]] = changes[i + 1];
        var response = Http.PostAsync(Attr(Regex.Match(Html, "<form [^>]*>").Value, "action"), new FormUrlEncodedContent(fields)).Result;
        return new Site { Html = response.Content.ReadAsStringAsync().Result };
    }

    static string Attr(string tag, string name)
    {
        var m = Regex.Match(tag, " " + name + "=\"(.*?)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    public string Value(string id)
    {
        return Attr(Regex.Match(Html, "<input [^>]*id=\"" + id + "\"[^>]*>").Value, "value");
    }

    public string Selected(string id)
    {
        return Regex.Match(Html, "id=\"" + id + "\">.*?<option selected=\"selected\" value=\"(.*?)\"", RegexOptions.Singleline).Groups[1].Value;
    }

    /// <summary>What the pattern's group matches, in order: by default the texts of Modify's GridView1.</summary>
    public List<string> Cells(string pattern = "<span id=\"GridView1[^>]*>(.*?)</span>")
    {
        return Regex.Matches(Html, pattern).Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
    }
}
