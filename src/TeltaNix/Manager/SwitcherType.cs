/*
 * Names the two kinds a switcher can be: CATEGORY or LIST.
 */
namespace TeltaNix.Manager
{
    public enum SwitcherType
    {
        CATEGORY,
        LIST,
    }
}
