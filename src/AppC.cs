/*
 * Holds app-wide constants: the portal's endpoint addresses and configuration values such as
 * storage keys, request timeouts, the saved-data folder and content limits.
 */
using System.IO;
using UnityEngine;

public static class AppC 
{
    public static class URL
    {
        /// <summary>
        /// The portal's address: the SAI_PORTAL_URL setting (an environment variable) when set.
        /// </summary>
        public static string DomainName { get { return System.Environment.GetEnvironmentVariable("SAI_PORTAL_URL") ?? "https://www.training-portal.example/"; } }
        public static string ForntDomainName { get { return "https://www.training-portal.example/"; } }
        /// <summary>
        /// Each path is appended to DomainName with no separator, so DomainName must end in a
        /// slash. These fields are built once, when URL is first used, so later changes to the
        /// setting don't reach them.
        /// </summary>
        public static readonly string  loginWithCodeURL = DomainName + "api/users/signinCode";
        public static readonly string sendPuntuationURL = DomainName + "api/participations/submitGrade";
        public static readonly string getUserInfoURL = DomainName + "app/user/info";
    }

    public static class Config
    {
        public static readonly string ppUserInfo = "UserToken";
        public static readonly string UserAESkey= "USER_AES_KEY_PLACEHOLDER_32CHARS";
        public static readonly string UserAESiv= "USER_AES_IV_16CH";
        public static readonly string DataAESkey = "DATA_AES_KEY_PLACEHOLDER_32CHARS";
        public static readonly string DataAESiv = "DATA_AES_IV_16CH"; 
        /// <summary>
        /// Used as the UnityWebRequest timeout, in seconds, for the sign-in and score requests.
        /// </summary>
        public static readonly int seccondsToTimeout = 15;
        public static readonly int downloadsTimeout = 180;

        /// <summary>
        /// Resolved once, on first use of Config, under Unity's persistent data folder.
        /// </summary>
        public static readonly string savedDataPath = Path.Combine(Application.persistentDataPath, "savedData");
        //-----------RESOURCES LIMITS-------------//

        public static readonly int autoQuestInQuiz = 6;
        public static readonly int minHotSpotsForAutoQuiz = 6; //6 images one per hotspot autoquiz available
        public static readonly int maxIMGResolution = 3000;
        public static readonly int maxVideoResolution = 1920;
        public static readonly int maxVideoSecconds = 1800;//1800seg = 30 minutes;
        public static readonly int maxHotSpotsPerScene = 50;//50/6 =8 scenes count
        public static readonly int maxImagesPerHotSpot = 6;
        public static readonly int maxCustomScenes = 100;
        public static readonly int maxImagesPerScene = 100;
        public static readonly int maxAllowedQuestionsPernQuiz = 10;//10/6 =2 quiz count
    }
}
