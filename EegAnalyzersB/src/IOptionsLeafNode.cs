/*
 * Options leaf contract whose ValidateNode reports validity as a bool.
 */
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
    [ComVisible(false)]
    public interface IOptionsLeafNode
    {
        bool ValidateNode();
    }
}
