using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Text;
using BackEndDataStructures;
using static BackEndDataStructures.Parser;

/// <summary>
/// Both coroutines only configure and send the request they are given. The caller owns uwr and
/// reads its result and body after the coroutine finishes.
/// </summary>
public class BackendConnector : MonoBehaviour
{
    public IEnumerator LogInCode(UnityWebRequest uwr, string basicAuthString)
    {
        // In seconds; a request that runs longer ends as an error.
        uwr.timeout = AppC.Config.seccondsToTimeout;

        //  1. USER SIGN IN REQUEST
        /*USER SIGN IN PETICION CODED DATA 
         url: api/users/signinCode
          Headers:
            {
                {'Authorization','Basic '},
                'Content-Type':'application/json; charset=utf-8'
            },
          Method: POST
          
        if succesful RESPONSE :
            RESPONSE DATA{
                'id':'user id',
                'name': user nickname,
                'email': 'user email' if has email account else 'random mail for code access'
            }
        */
        /* UNIVERSAL LOGIN PETITION*/
        uwr.method = "POST";
        uwr.url = AppC.URL.loginWithCodeURL;
        
        // basicAuthString is appended as is, so the caller supplies it already in the form the
        // Basic scheme expects.
        uwr.SetRequestHeader("Authorization", "Basic " + basicAuthString);
        // Buffers the response body in memory for the caller to read.
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Content-Type", "application/json; charset=utf-8");
        yield return uwr.SendWebRequest();
    }


    public IEnumerator SendPuntuation(UnityWebRequest uwr, string userToken, SenderUserExercisePuntuation puntuationSender)
    {
        uwr.timeout = AppC.Config.seccondsToTimeout;

        // JsonUtility writes only serializable public fields of the sender.
        string jsonPuntuation = JsonUtility.ToJson(puntuationSender);
        print(jsonPuntuation);
        /* USER SEND EXERCISE PUNTUATION  PETITION CODED DATA 
         url: api/participations/submitGrade
          Headers:
            {
                {'Authorization','Bearer '},
                'Content-Type':'application/json; charset=utf-8'
            },
          Method:PUT
        */

        uwr.method = "PUT";
        uwr.url = AppC.URL.sendPuntuationURL;
        var encoding = new UTF8Encoding();
        // The raw body is UTF-8 to match the charset declared in Content-Type.
        byte[] bodyRaw = encoding.GetBytes(jsonPuntuation);
        uwr.uploadHandler = new UploadHandlerRaw(bodyRaw);
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.SetRequestHeader("Authorization", "Bearer " + userToken);
        uwr.SetRequestHeader("Content-Type", "application/json; charset=utf-8");
        yield return uwr.SendWebRequest();
    }
}
