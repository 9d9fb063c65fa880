/*
 * COM-visible IUnknown interface with a fixed GUID that starts and stops a remote plugin by app
 * name and feeds XML event strings.
 */
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB.Interfaces
{
   [ComVisible(true)]
   [Guid("AACE11CF-8D70-4cbc-B09C-9234AD3543E8")]
   [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
   public interface IEegPluginRemote
   {
      bool StartEegPluginRemote(string appName);
      bool StopEegPluginRemote();
      bool FeedEvent(string xmlString);
   }
}
