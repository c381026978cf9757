/*
 * Shows a cross-promotion splash image on startup, at most once per remotely configured interval,
 * and rotates through a configured list of games. Awake sizes the image for the screen's
 * orientation and ratio, then loads the rotation index and last display date from PlayerPrefs. It
 * then reads the remote settings for the current game and decides whether to show the image.
 * Showing downloads the image over HTTPS, enables the Canvas, saves the next rotation index and
 * the date, and optionally pauses time. The close and click callbacks restore time and destroy the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Pelnerix.CrossPromo
{
    public class SplashScreen : MonoBehaviour
    {
        public enum SupportedGames
        {
            DOFUS_PETS,
            DOFUS_TOUCH,
            NINDASH,
            DRAGN_BOOM,
            TACTILE_WARS
        }

        /// <summary>
        /// Remote IntervalDays value meaning never show; it is also the default in
        /// SplashScreenRemoteData, so missing remote settings disable the screen.
        /// </summary>
        internal const int DISPLAY_DISABLED = -1;
        
        /// <summary>
        /// Landscape reference sizes; portrait screens use them with width and height swapped.
        /// </summary>
        private readonly Vector2 SPLASHSCREEN_SIZE_43 = new Vector2(1600f, 1200f);
        private readonly Vector2 SPLASHSCREEN_SIZE_169 = new Vector2(1920f, 1080f);
        
        /// <summary>
        /// When true, Time.timeScale is set to 0 while the image shows and is restored on close.
        /// </summary>
        public bool PauseGameOnDisplay = true;
        public RawImage SplashImage;
        /// <summary>
        /// Rotation order; the persisted CurrentGame value is an index into this list.
        /// </summary>
        public List<SupportedGames> SupportedGamesList = new List<SupportedGames>();

        private SplashScreenRemoteData _remoteData;
        /// <summary>
        /// Time scale captured just before pausing, so closing returns to whatever scale the game
        /// was using.
        /// </summary>
        private float _timeScaleBeforePause;

        private const string CROSSPROMO_REMOTE_KEY_PREFIX = "crossPromo-SplashScreen-";
        private const string CROSSPROMO_SPLASHSCREEN_LOCAL_DATA = "CrossPromo_SplashScreen_Local_Data";
        private SplashScreenLocalData _localData;
        
        #region MonoBehaviour

        private void Awake()
        {
            // Without entries no remote key can be built, so the object removes itself at once.
            if (SupportedGamesList.Count == 0)
            {
                Debug.LogError("CrossPromotion supported games list empty, please fill it !");
                DestroyImmediate(gameObject);
                return;
            }
            
            _remoteData = null;
            
            // Sizing must come first because DisplaySplashScreen creates the texture from the
            // resulting sizeDelta.
            UpdateRawImageSize();
            // Local data is loaded before remote data because the remote key depends on the stored
            // CurrentGame index.
            GetLocalSettings();
            GetRemoteSettings();      
        }
        #endregion

        #region Callbacks
        public void OnClose()
        {
            // Time is restored only if this setting is on, matching the pause taken in
            // DisplaySplashScreen.
            CloseSplashScreen(PauseGameOnDisplay);
        }

        public void OnClick()
        {
            // Opens the store link of the game currently promoted, then closes the same way as
            // OnClose.
            Application.OpenURL(_remoteData.StoreUrl);
            CloseSplashScreen(PauseGameOnDisplay);
        }
        #endregion
        
        #region Private Methods
        
        private void GetLocalSettings()
        {
            // The fallback date is DateTime.MinValue, so on first run the elapsed time is huge and
            // any non-negative interval passes.
            SplashScreenLocalData defaultData = new SplashScreenLocalData
            {
                LastDisplayDate = DateTime.MinValue.ToString(SplashScreenLocalData.DISPLAY_DATE_FORMAT)
            };
            string dataString = PlayerPrefs.GetString(CROSSPROMO_SPLASHSCREEN_LOCAL_DATA, JsonUtility.ToJson(defaultData));
            _localData = JsonUtility.FromJson<SplashScreenLocalData>(dataString);
        }

        private string GetCurrentGameName()
        {
            // An out-of-range index, such as 4 after the list shrank to 3 entries, is reset to 0
            // before the enum member name is looked up.
            if (_localData.CurrentGame >= SupportedGamesList.Count)
            {
                Debug.LogWarning("Wrong current game = " + _localData.CurrentGame);
                _localData.CurrentGame = 0;
            }

            return Enum.GetName(typeof(SupportedGames), SupportedGamesList[_localData.CurrentGame]);
        }
        
        private void GetRemoteSettings()
        {
            // The key is the prefix followed by the enum member name; an absent key yields an
            // empty string and so default data.
            string json = RemoteSettings.GetString(CROSSPROMO_REMOTE_KEY_PREFIX + GetCurrentGameName(), string.Empty);
            
            Debug.LogError("Pouet !!! key = " + CROSSPROMO_REMOTE_KEY_PREFIX + GetCurrentGameName());
            Debug.LogError("Pouet !!! json = " + json);
            
            if (!string.IsNullOrEmpty(json))
            {
                _remoteData = JsonUtility.FromJson<SplashScreenRemoteData>(json);
            }

            // Covers both empty JSON and a parse that yields null, leaving IntervalDays at -1 so
            // the screen closes.
            if (_remoteData == null)
            {
                _remoteData = new SplashScreenRemoteData();
            }

            DisplaySplashScreenAfterRequirementsCheck();
        }

        private void UpdateRawImageSize()
        {
            Vector2 imageSize;
            // Ratio of the long side to the short side, always at least 1, so orientation is
            // handled separately below.
            float screenRatio = Screen.width < Screen.height ? (float) Screen.height / Screen.width : (float) Screen.width / Screen.height;

            if (Screen.height > Screen.width) // portrait
            {
                // The 1.77 threshold separates 16:9 (about 1.78) from narrower ratios; for example
                // a 1080x2340 portrait screen has ratio 2.17 and gets 1080x1920, while 768x1024
                // gets 1200x1600.
                if (screenRatio >= 1.77) // 16:9 image
                {
                    imageSize = new Vector2(SPLASHSCREEN_SIZE_169.y, SPLASHSCREEN_SIZE_169.x);
                }
                else // 4:3 image
                {
                    imageSize = new Vector2(SPLASHSCREEN_SIZE_43.y, SPLASHSCREEN_SIZE_43.x);
                }
            }
            else // landscape
            {
                if (screenRatio >= 1.77) // 16:9 image
                {
                    imageSize = SPLASHSCREEN_SIZE_169;
                }
                else // 4:3 image
                {
                    imageSize = SPLASHSCREEN_SIZE_43;
                }
            }
            SplashImage.rectTransform.sizeDelta = imageSize;
        }
        
        /// <summary>
        /// Destroying the object ends the splash; the default false leaves time untouched when
        /// nothing was paused.
        /// </summary>
        private void CloseSplashScreen(bool hasPausedGame = false)
        {
            if (hasPausedGame)
            {
                Time.timeScale = _timeScaleBeforePause;
            }

            Destroy(gameObject);
        }

        private void DisplaySplashScreenAfterRequirementsCheck()
        {
            if (_remoteData.IntervalDays == DISPLAY_DISABLED)
            {
                CloseSplashScreen();
                return;
            }
            
            DateTime lastDisplayDateTime;
            // The stored date is parsed back with TryParse; an unreadable value stops with an
            // exception instead of guessing.
            if (!DateTime.TryParse(_localData.LastDisplayDate, out lastDisplayDateTime))
            {
                throw new Exception("[CrossPromo] Failed to parse last display date from PlayerPrefs");
            }
            
            // Whole-day intervals are compared against fractional elapsed days: with IntervalDays
            // 3, 2.5 days since the last display closes the screen, 3.0 days shows it, and 0 shows
            // it on every launch.
            if ((DateTime.UtcNow - lastDisplayDateTime).TotalDays >= _remoteData.IntervalDays)
            {
                StartCoroutine(DisplaySplashScreen());
            }
            else
            {
                CloseSplashScreen();
            }
        }

        private IEnumerator DisplaySplashScreen()
        {
            // Chooses the wide or the square URL from the current screen ratio.
            string imagePath = _remoteData.SplashScreenUrl;

            byte[] imageData;
            // Only https URLs are fetched; anything else, including an empty URL, throws before
            // the canvas is enabled.
            if (!string.IsNullOrEmpty(imagePath) && imagePath.StartsWith("https://"))
            {
                UnityWebRequest www = UnityWebRequest.Get(imagePath);
                yield return www.Send();
                imageData = www.downloadHandler.data;
            }
            else
            {
                throw new Exception("[CrossPromo] Invalid URL " + imagePath + " for splash screen");
            }

            Vector2 imageSize = SplashImage.rectTransform.sizeDelta;
            // LoadImage replaces this initial size with the decoded image's dimensions.
            Texture2D texture = new Texture2D((int)imageSize.x, (int)SplashImage.rectTransform.sizeDelta.y, TextureFormat.RGB24, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.filterMode = FilterMode.Bilinear;
            
            // If the downloaded bytes are not a decodable image, this returns false and an
            // exception is thrown.
            bool imageIsLoaded = texture.LoadImage(imageData);
            if (!imageIsLoaded)
            {
                throw new Exception("[CrossPromo] Failed to load image into texture");
            }
            
            SplashImage.texture = texture;
            Canvas canvas = GetComponent<Canvas>();
            if (!canvas)
            {
                throw new Exception("[CrossPromo] Failed to display splash screen (no Canvas found)");
            }

            // The screen becomes visible only here, after the texture is ready.
            canvas.enabled = true;

            // A fresh record stores the display time in UTC, the remote data hash and the next
            // rotation index.
            SplashScreenLocalData localData = new SplashScreenLocalData();
            localData.LastDisplayDate = DateTime.UtcNow.ToString(SplashScreenLocalData.DISPLAY_DATE_FORMAT);
            localData.RemoteDataHash = _remoteData.Hash;
            // Wraps around: with three games, 0 goes to 1, 1 to 2, and 2 back to 0.
            localData.CurrentGame = _localData.CurrentGame < (SupportedGamesList.Count - 1) ? _localData.CurrentGame + 1 : 0;
            // Saved immediately so the interval and rotation persist even if the game quits while
            // the splash is shown.
            PlayerPrefs.SetString(CROSSPROMO_SPLASHSCREEN_LOCAL_DATA, JsonUtility.ToJson(localData));
            PlayerPrefs.Save();

            if (PauseGameOnDisplay)
            {
                // Captured before zeroing so that CloseSplashScreen can restore it.
                _timeScaleBeforePause = Time.timeScale;
                Time.timeScale = 0;
            }
        }
        #endregion
    }
}
