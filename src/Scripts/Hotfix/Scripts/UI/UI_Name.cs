/*
 * Names of UI screens, keys for configuration lookup and caching.
 */
namespace UI
{
    public enum UI_Name
    {
        Node,
        Com_Loading,
    }
}
