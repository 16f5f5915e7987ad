/*
 * Moves data between page controls and a search dictionary. Both methods look only at the direct
 * children of the given container.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ShareFunc
{
    public static class DataFunc
    {
        public static void SetSearchValue(Dictionary<string, string> dicSearch, Control panel, string key, string value)
        {
            foreach (Control control in panel.Controls)
            {
                // Control ids carry a three-letter prefix that is cut off to form the key, so
                // "txttsbPayeeName" becomes "tsbPayeeName" and "ddltsbKind" becomes "tsbKind".
                var text = control is TextBox ? ((TextBox)control).Text.Trim() : control is DropDownList ? ((DropDownList)control).SelectedValue : "";
                // Blank values add no key, but keys already in the dictionary stay.
                if (text != "")
                    dicSearch[control.ID.Substring(3)] = text;
            }
            // Written last, so it overrides a control value with the same key.
            dicSearch[key] = value;
        }

        public static void ClearCtrlsData(ControlCollection controls, int defYear, string unitNo, string mod)
        {
            foreach (Control control in controls)
            {
                // Each DropDownList goes back to its first item; other control types are left
                // alone.
                if (control is TextBox)
                    ((TextBox)control).Text = "";
                else if (control is DropDownList)
                    ((DropDownList)control).SelectedIndex = 0;
            }
        }
    }
}
