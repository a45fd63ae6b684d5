/*
 * Holds the anonymous sign-in state for other code. Start runs once as an async Unity callback,
 * and IsPlayerSigned stays false until sign-in has returned and its PlayerId is stored in
 * signedPlayerID.
 */
using UnityEngine;
using System.Threading.Tasks;
using System;
using Unity.Services.Core;
using UnityEngine.Events;
using Unity.Services.Authentication;
using Unity.Services.Lobbies;
using Unity.Services.Core.Environments;
using Unity.Services.Bellelia;



/// <summary>
/// Initializes Unity Services, signs in anonymously, then starts Bellelia; OnUserAuthorized fires only
/// after all three succeed.
/// </summary>
public class SAIAuthManager : MonoBehaviour
{
    public event EventHandler OnUserAuthorized;
    private string signedPlayerID = null;


    private async void Start()
    {
        await UnityServices.InitializeAsync();
        // The SignedIn handler is attached before signing in, so it logs this sign-in's PlayerId.
        AuthenticationService.Instance.SignedIn += () => {
            print("Signed in " + AuthenticationService.Instance.PlayerId);
        };


        await AuthenticationService.Instance.SignInAnonymouslyAsync();
        signedPlayerID = AuthenticationService.Instance.PlayerId;

        if (IsPlayerSigned())
        {
            await BelleliaService.Instance.InitializeAsync();
            // With no subscribers the event is null, and nothing is raised.
            if(OnUserAuthorized != null)
            {
                OnUserAuthorized(this, EventArgs.Empty);
            }
        }
        
    }

    public bool IsPlayerSigned()
    {
        bool signed = false;
        if(signedPlayerID != null)
        {
            signed = true;
        }
        return signed;
    }


    async Task SignUpWithUsernamePasswordAsync(string username, string password)
    {
        try
        {
            // Only AuthenticationException and RequestFailedException are logged and swallowed;
            // any other exception reaches the caller's await.
            await AuthenticationService.Instance.SignUpWithUsernamePasswordAsync(username, password);
            Debug.Log("SignUp is successful.");
        }
        catch (AuthenticationException ex)
        {
            Debug.LogException(ex);
            return;
        }
        catch (RequestFailedException ex)
        {
            Debug.LogException(ex);
            return;
        }
    }

}
