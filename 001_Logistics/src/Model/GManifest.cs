/*
 * Carries the outcome of generating a manifest: a message, an error flag that starts false, and an
 * integer manifest number that stays 0 until set.
 */
using System.Collections.Generic;

namespace Logistics.Model

{
    public class GManifest
    {
        private string strmessage = "";
        private bool strhaserror = false;
        private int strManifest = 0;
        List<string> strAwbno = new List<string>();
        public string Message { get { return strmessage; } set { strmessage = value; } }
        public bool HasError { get { return strhaserror; } set { strhaserror = value; } }
        public int ManifestNo { get { return strManifest; } set { strManifest = value; } }

    }
}
