/*
 * Contract for forms that expose show, key-down and control-change hooks.
 */
using System.Windows.Forms;

namespace EEGReportControl {

   public interface IEditorsForm {

      bool OnShow();

      void KeyDownImpl( object sender, KeyEventArgs e );

      void OnChangeControl( Control sender );

   }

}
