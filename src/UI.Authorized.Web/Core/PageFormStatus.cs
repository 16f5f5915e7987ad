/*
 * Modes a page form can run in; BasePageController falls back to Display when the query string
 * names none.
 */
namespace Core.BaseForm
{
    public enum PageFormStatus { Insert, Update, Delete, Display }
}
