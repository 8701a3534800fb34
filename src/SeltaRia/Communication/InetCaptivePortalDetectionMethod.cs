/*
 * Captive-portal check methods with explicit values 0 to 6; DefaultByPlatform is zero and the
 * default, and the rest name public check endpoints by their provider.
 */
using UnityEngine;

namespace SeltaRia.Communication
{
    public enum InetCaptivePortalDetectionMethod {

        DefaultByPlatform = 0,
        Google204 = 1,              //http://connectivitycheck.gstatic.com/generate_204
        GoogleBlank = 2,            //http://clients3.google.com/generate_204
        MicrosoftNcsi = 3,          //http://www.msftncsi.com/ncsi.txt
        Apple = 4,                  //http://captive.apple.com
        //http://nmcheck.gnome.org/nm_cm.txt
        Ubuntu = 5,                 
        Apple2 = 6                  //http://www.apple.com/library/test/success.html
    }
}
