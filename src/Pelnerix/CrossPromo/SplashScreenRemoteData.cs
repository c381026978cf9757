/*
 * Remote configuration for one promoted game, parsed from JSON: display interval, image URLs per
 * aspect ratio and a store link. Hash fingerprints the serialized fields, and SplashScreenUrl
 * picks an image for the current screen.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Pelnerix.CrossPromo
{
    internal class SplashScreenRemoteData
    {
        /// <summary>
        /// -1 equals SplashScreen.DISPLAY_DISABLED, so an object built without JSON disables
        /// display.
        /// </summary>
        public int IntervalDays = -1;

        public string AppName;
        public string SplashScreenUrlSquare;
        public string SplashScreenUrlWide;
        public string StoreUrl;
        
        private string _hash;
        
        public string Hash
        {
            get
            {
                // Computed once and cached, so fields changed later do not update it; the result
                // is the 16-byte MD5 of the JSON written as 32 uppercase hex characters.
                if (string.IsNullOrEmpty(_hash))
                {
                    using (MD5 md5 = MD5.Create())
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
                        byte[] hashData = md5.ComputeHash(bytes);

                        StringBuilder builder = new StringBuilder();
                        for (int i = 0; i < hashData.Length; i++)
                        {
                            builder.Append(hashData[i].ToString("X2"));
                        }
                        _hash = builder.ToString();
                    }
                } 
                return _hash;
            }
        }

        public string SplashScreenUrl
        {
            get
            {
                // Same long-to-short ratio as the image sizing; for example 1920x1080 gives 1.78
                // and the wide URL, while 1600x1200 gives 1.33 and the square one.
                float screenRatio = Screen.width < Screen.height ? (float) Screen.height / Screen.width : (float) Screen.width / Screen.height;
                return (screenRatio >= 1.77) ? SplashScreenUrlWide : SplashScreenUrlSquare;
            }
        }
    }
}
