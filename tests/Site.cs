/*
 * A small client for the running site that acts like a browser. It gets a page, rebuilds the
 * form's fields from its inputs and selects, applies the given changes, posts to the form's
 * action, and reads values back with regular expressions. Post returns a new Site, so one loaded
 * page can serve as the start of several posts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

// A page of the running site, posted back as a browser does.
class Site
{
    /// <summary>
    /// The trailing slash makes relative page names resolve inside the folder instead of replacing
    /// its last segment.
    /// </summary>
    static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/01_FrmPayAuth/") };
    public string Html;

    public static Site Get(string page)
    {
        return new Site { Html = Http.GetStringAsync(page).Result };
    }

    // Modify.aspx as a row's link on Default.aspx opens it.
    public static Site Open(string applyNo, string formStatus = "Update")
    {
        // An empty ddltsbKind searches all kinds. Each row's key text is the value attribute that
        // starts with "{", and the first one containing the application number is chosen.
        var keys = Get("Default.aspx").Post("btnSearch", "ddltsbKind", "").Cells("value=\"(\\{.*?)\"").First(k => k.Contains(applyNo));
        return Get("Modify.aspx?FormStatus=" + formStatus + "&tsbKind=" + keys[12] + "&Keys=" + Uri.EscapeDataString(keys));
    }

    public Site Post(string button, params string[] changes)
    {
        // WebForms raises the click of the submit name found in the post, so only this button is
        // sent.
        var fields = new Dictionary<string, string> { [button] = "" };
        // Every named input that is not a submit goes in, with an empty string when it has no
        // value.
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
            if (Attr(input.Value, "name") != null && Attr(input.Value, "type") != "submit")
                fields[Attr(input.Value, "name")] = Attr(input.Value, "value") ?? "";
        // Each select posts its currently selected option.
        foreach (var select in Cells("<select name=\"(.*?)\""))
            fields[select] = Selected(select);
        // Changes are name and value pairs in turn, and they override the page's values.
        for (int i = 0; i < changes.Length; i += 2)
            fields[changes[i]] = changes[i + 1];
        // The form's action is relative and resolves against the base address.
        var response = Http.PostAsync(Attr(Regex.Match(Html, "<form [^>]*>").Value, "action"), new FormUrlEncodedContent(fields)).Result;
        return new Site { Html = response.Content.ReadAsStringAsync().Result };
    }

    static string Attr(string tag, string name)
    {
        // Only double-quoted attributes preceded by a space are found; others give null.
        var m = Regex.Match(tag, " " + name + "=\"(.*?)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    public string Value(string id)
    {
        return Attr(Regex.Match(Html, "<input [^>]*id=\"" + id + "\"[^>]*>").Value, "value");
    }

    public string Selected(string id)
    {
        // Singleline lets the match cross lines. Gives an empty string when nothing matches.
        return Regex.Match(Html, "id=\"" + id + "\">.*?<option selected=\"selected\" value=\"(.*?)\"", RegexOptions.Singleline).Groups[1].Value;
    }

    /// <summary>
    /// The default pattern reads the GridView1 cell spans in page order.
    /// </summary>
    public List<string> Cells(string pattern = "<span id=\"GridView1[^>]*>(.*?)</span>")
    {
        return Regex.Matches(Html, pattern).Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
    }
}
