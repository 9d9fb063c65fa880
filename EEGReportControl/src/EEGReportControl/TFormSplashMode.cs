/*
 * Two splash form modes, with Splash at zero and About at one.
 */
namespace EEGReportControl {
    public enum TFormSplashMode {

        Splash,

        About

    }

}
