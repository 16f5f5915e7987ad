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
        /// <summary>The number, or 0 for what is not a number.</summary>
        public static int ToInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        /// <summary>The number, or 0 for what is not a number.</summary>
        public static decimal ToDecimal(string value)
        {
            decimal result;
            return decimal.TryParse(value, out result) ? result : 0;
        }

        /// <summary>An ROC date "yyy/MM/dd" as a DateTime, or null for what is not one.</summary>
        public static DateTime? ToDate(string value)
        {
            var parts = (value ?? "").Trim().Split('/');
            DateTime result;
            return parts.Length == 3 && ToInt(parts[0]) > 0 && DateTime.TryParseExact(ToInt(parts[0]) + 1911 + "/" + parts[1] + "/" + parts[2], "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : (DateTime?)null;
        }
    }

    public static class DateTimeExt
    {
        /// <summary>Whether the text is a valid ROC date "yyy/MM/dd".</summary>
        public static bool IsValidDateTime(string value)
        {
            return DBConver.ToDate(value).HasValue;
        }

        /// <summary>The date as an ROC date "yyy/MM/dd".</summary>
        public static string ToRocDate(this DateTime date)
        {
            return string.Format("{0}/{1:MM}/{1:dd}", date.Year - 1911, date);
        }
    }

    public static class JavaScriptExt
    {
        /// <summary>Shows msg in an alert when the current page has loaded.</summary>
        public static void Alert(string msg)
        {
            var page = (Page)HttpContext.Current.CurrentHandler;
            page.ClientScript.RegisterStartupScript(typeof(Page), "alert", "alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');", true);
        }
    }

    public static class ControlExt
    {
        public static void SetControlValue(this Control control, string id, string text)
        {
            ((ITextControl)control.FindControl(id)).Text = text;
        }

        /// <summary>Sets ReadOnly on every TextBox below the controls.</summary>
        public static void SetReadOnly(this ControlCollection controls, bool readOnly)
        {
            foreach (Control control in controls)
            {
                var textBox = control as TextBox;
                if (textBox != null)
                    textBox.ReadOnly = readOnly;
                control.Controls.SetReadOnly(readOnly);
            }
        }

        /// <summary>The value of the key, or null.</summary>
        public static string GetValue(this Dictionary<string, string> dictionary, string key)
        {
            string value;
            return dictionary.TryGetValue(key, out value) ? value : null;
        }
    }
}
