/*
 * Sets whether the options dialog allows channels to be reselected.
 */
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
   [ComVisible(false)]
   public enum OptionsDialogMode
   {
        ChannelsReselectionEnabled,
        ChannelsReselectionDisabled
   }
}
