/*
 * Small helpers shared by the pages. They parse strings with a zero or null fallback, convert
 * between Republic of China (ROC) dates and DateTime, raise a browser alert from server code, and
 * walk control trees. Each ROC year is the Gregorian year minus 1911.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyLibrary
{
    public static class DBConver
    {
        public static int ToInt(string value)
        {
            int result;
            // Null or unparsable text gives 0, so callers cannot tell "0" from bad input.
            return int.TryParse(value, out result) ? result : 0;
        }

        public static decimal ToDecimal(string value)
        {
            decimal result;
            return decimal.TryParse(value, out result) ? result : 0;
        }

        // An ROC date "yyy/MM/dd", or null.
        public static DateTime? ToDate(string value)
        {
            var parts = (value ?? "").Trim().Split('/');
            DateTime result;
            // Int addition runs before string concatenation, so "114/12/31" becomes "2025/12/31"
            // and then 2025-12-31. A year of 0, fewer or more than three parts, or an impossible
            // day such as "115/02/30" gives null.
            return parts.Length == 3 && ToInt(parts[0]) > 0 && DateTime.TryParseExact(ToInt(parts[0]) + 1911 + "/" + parts[1] + "/" + parts[2], "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : (DateTime?)null;
        }
    }

    public static class DateTimeExt
    {
        public static bool IsValidDateTime(string value)
        {
            return DBConver.ToDate(value).HasValue;
        }

        public static string ToRocDate(this DateTime date)
        {
            // The year is not padded, while month and day are: 2026-01-05 gives "115/01/05".
            return string.Format("{0}/{1:MM}/{1:dd}", date.Year - 1911, date);
        }
    }

    public static class JavaScriptExt
    {
        /// <summary>
        /// The script is registered under one fixed type and key, so only the first alert of a
        /// request reaches the page. Encoding keeps quotes in the message from breaking the script.
        /// The current handler must be a Page, or the cast throws.
        /// </summary>
        public static void Alert(string msg)
        {
            ((Page)HttpContext.Current.CurrentHandler).ClientScript.RegisterStartupScript(typeof(Page), "alert", "alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');", true);
        }
    }

    public static class ControlExt
    {
        /// <summary>
        /// Throws if the id is not found in the control's naming container, or if that control has
        /// no Text.
        /// </summary>
        public static void SetControlValue(this Control control, string id, string text)
        {
            ((ITextControl)control.FindControl(id)).Text = text;
        }

        // Every TextBox below the controls.
        public static void SetReadOnly(this ControlCollection controls, bool readOnly)
        {
            foreach (Control control in controls)
            {
                // Recurses depth first, so TextBoxes inside panels and templates are reached too.
                if (control is TextBox)
                    ((TextBox)control).ReadOnly = readOnly;
                control.Controls.SetReadOnly(readOnly);
            }
        }

        public static string GetValue(this Dictionary<string, string> dictionary, string key)
        {
            string value;
            // Gives null for a missing key instead of throwing.
            return dictionary.TryGetValue(key, out value) ? value : null;
        }
    }
}
