namespace EegAnalyzersB
{
   using System.Runtime.InteropServices;


   /// Enables class to apply options
   /// to some application, like Review, Analyser or Program.
   [ComVisible(false)]
   public interface IOptionsAppliable
   {
      /// Applies options to some application. E.g.:
      /// <code>
      /// Statics.Program.Update(this)
      /// </code>
      void Apply();
   }
}
