/*
 * Single-method contract whose Validate call returns a boolean outcome.
 */
namespace EEGReportControl {

    public interface IValidatable
    {

        bool Validate();

    }

}
