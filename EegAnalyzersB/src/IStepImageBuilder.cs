using System.Drawing;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	// Encapsulates POR|Analyzer work with step images. E.g.: resize, add labels and step signals.
	[ComVisible(false)]
	public interface IStepImageBuilder
	{
		// Resizes step bitmap. (Not to destroy it but to correctly resize).
		void Resize( Size newSize, Graphics g );
        
		// Draws labels on a hard drawn step bitmap with a step signal on it;
		// In POR|Analyzer this method is never used because D2D is used for that.
		void DrawLabels();

		// Performs soft bitmap draw with a step signal by using double buffering technique.
		void DrawStep();

		// Performs  soft bitmap draw with labels and a step signal by using double buffering technique.
		void DrawLabelsAndStep();


        // Gets image part treated as EEG rectangle. Other part treated as extra space.
        // This part is usually used to place EEG markers, labels and other information.
        Rectangle EegRectangle
        {
            get;
        }

        // Gets one step bitmap. Other step signal bitmaps are appended to this bitmap.
        Bitmap EegBitmap
        {
            // Further step signals are appended to this same bitmap.
            get;
        }
    }
}
