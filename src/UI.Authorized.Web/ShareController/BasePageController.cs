/*
 * Base class for the pages. It exposes the query string as a dictionary, the current ROC year,
 * user settings read from configuration, and the form mode. It also has a way to report exceptions
 * as a browser alert.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.UI;
using Core.BaseForm;
using MyLibrary;

namespace ShareController.BaseController
{
    public class BasePageController : Page
    {
        public Dictionary<string, string> QueryString
        {
            // Nameless entries such as a bare "?x" are dropped. A repeated key yields its values
            // joined by commas.
            get { return Request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => Request.QueryString[k]); }
        }

        /// <summary>
        /// For example, 2026 gives 115.
        /// </summary>
        public int DefYear { get { return DateTime.Now.Year - 1911; } }

        // The signed-in user: Web.config's appSettings stand in for the sign-in service.
        public string UserName { get { return ConfigurationManager.AppSettings["UserName"]; } }
        public string UnitNo { get { return ConfigurationManager.AppSettings["UnitNo"]; } }
        public string Mod { get { return ConfigurationManager.AppSettings["Mod"]; } }

        public PageFormStatus FormStatus
        {
            get
            {
                PageFormStatus status;
                // Enum.TryParse takes a case-sensitive name or a number, so "Update" and "1" both
                // give Update. A missing key yields null, which fails and falls back to Display.
                return Enum.TryParse(QueryString.GetValue("FormStatus"), out status) ? status : PageFormStatus.Display;
            }
        }

        // Not for the abort of Response.End, which Mono's page goes on rendering after.
        public void ShowErrorMsg(string action, Exception ex)
        {
            // The alert shows the action text, a fixed suffix and the exception message.
            if (!(ex is System.Threading.ThreadAbortException))
                JavaScriptExt.Alert(action + "失敗：" + ex.Message);
        }
    }
}
