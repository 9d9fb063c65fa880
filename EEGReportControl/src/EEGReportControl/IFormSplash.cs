/*
 * Contract for a splash form that can set status text and switch mode.
 */
namespace EEGReportControl {

   public interface IFormSplash {

      void SetStatusText( string text );

      void SetMode( TFormSplashMode mode );

   }

}
