/*
 * Declares the parameterless, void-returning delegate type PhrasesChangedHandler in EEGOptions.
 */
namespace EEGOptions
{
	public delegate void PhrasesChangedHandler();
}	// EEGOptions
