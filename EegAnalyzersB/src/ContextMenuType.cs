/*
 * Context menu kinds; Nothing is an alias of None, both equal to 0.
 */
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
    [ComVisible(false)]
    public enum ContextMenuType
    {
        None,
        Nothing = None,
        Add,
        DeleteRename,
        All
    }
}
