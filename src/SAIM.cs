/*
 * Holds the app's manager components on one object that persists across scene loads, reached
 * through the static S that Awake sets.
 */
using UnityEngine;

public class SAIM : MonoBehaviour
{
    public static SAIM S;


    public bool fastLogIn = true;
    public bool baypassLoginInEditor;
    public TORVAVOPlayerManager.PlayerVRMode fastMode;

    [Space(10)]
    public SAILobbyManager TORVAVOLobby;
    public TORVAVORelayManager TORVAVORelay;
    public SAIXRManager SAIXR;
    public TORVAVOSceneManager TORVAVOScene;
    public SAIAuthManager TORVAVOAuth;
    public TORVAVOPlayerManager TORVAVOPlayer;
    public TORVAVOPopUpManager TORVAVOPopUp;
    public TORVAVOLocalizationManager TORVAVOLocalization;
    public SAIBackendManager TORVAVOBackend;
    public SAIColorManager TORVAVOColors;
    public SAIChatManager TORVAVOChat;
    public UT6DataManager UT6DataM;
    

    private void Awake()
    {
        // If more than one SAIM wakes, the last one to run Awake is the one S points to.
        S = this;
        DontDestroyOnLoad(this.gameObject);
        // Fast login is forced off in any build not running in the editor.
        if (!Application.isEditor) fastLogIn = false;
    }
}
