/*
 * Talks to the backend through a BackendConnector on the same GameObject. Each request runs in a
 * coroutine that owns its UnityWebRequest and reports back through callbacks. Login sends the user
 * code as a Base64 string and, on HTTP 200, stores the name, access token and ID on the player.
 * Score upload sends the stored access token with an exercise result built here. Only status 200
 * counts as success. A connection error is reported as 404 for login and 503 for scores, and any
 * other result as its response code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static BackEndDataStructures.Parser;
using static UnityEngine.Networking.UnityWebRequest;
using System;
using System.Text;
using UnityEngine.Networking;

public class SAIBackendManager : MonoBehaviour
{
    public BackendConnector connector;
    public int UT_number = 0;

    void Awake()
    {
        connector = GetComponent<BackendConnector>();
    }

    public void LogInUserByCode(string userCode, Action onSuccess, Action<long> onError)
    {
        StartCoroutine(LogInCode_Co(userCode, onSuccess, onError));
    }

    IEnumerator LogInCode_Co(string userCode, Action onSuccess, Action<long> onError)
    {
        // The using declaration disposes the request when the coroutine ends, after the
        // connector's yield has finished.
        using var uwr = new UnityWebRequest();

        string authString = GetBasicAuthString(userCode);
        
        yield return connector.LogInCode(uwr, authString);

        if (uwr.result == Result.ConnectionError)
        {
            Debug.Log(uwr.error);
            onError?.Invoke(404);
        }
        else
        {
            long responseCode = uwr.responseCode;
            if(responseCode == 200)
            {
                string responseText = uwr.downloadHandler.text;
                // JsonUtility fills only fields whose names match the JSON keys; unmatched fields
                // keep their defaults.
                ReciberLoginResponseUserInfo loginResponse = JsonUtility.FromJson<ReciberLoginResponseUserInfo>(responseText);
                SAIM.S.TORVAVOPlayer.SetLoggedUserName(loginResponse.user.username);
                SAIM.S.TORVAVOPlayer.SetLoggedUserAccessToken(loginResponse.access_token);
                SAIM.S.TORVAVOPlayer.SetLoggedUserBackendID(loginResponse.user.id);
                onSuccess?.Invoke();
            } 
            else
            {
                onError?.Invoke(responseCode);
            }
        }
    }

    string GetBasicAuthString(string code)
    {
        // Base64 of the code's ISO-8859-1 bytes. For example, "ab" becomes the bytes 0x61 0x62,
        // which encode to "YWI=".
        return Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(code));
    }


    public void SendCurrentUserPuntuation(int userID, int exerciseID, string userRolInExercise, string time, float puntuation, List<ExerciseItem> items, ExerciseItem handWashInit, ExerciseItem handWashEnd, Action<string> onSuccess, Action<long> onError)
    {
        StartCoroutine(SendPuntuation_Co(userID, exerciseID, userRolInExercise, time, puntuation, items, handWashInit, handWashEnd, onSuccess, onError));
    }

    IEnumerator SendPuntuation_Co(int userID, int exerciseID, string userRolInExercise, string time, float puntuation, List<ExerciseItem> items, ExerciseItem handWashInit, ExerciseItem handWashEnd, Action<string> onSuccess, Action<long> onError)
    {
        using var uwr = new UnityWebRequest();
        // Timeout is in seconds.
        uwr.timeout = 10;

        string authString = SAIM.S.TORVAVOPlayer.GetPlayerInfo().loggedUserAccessToken;
        SenderUserExercisePuntuation sup = new SenderUserExercisePuntuation();
        sup.userId = userID;
        sup.exerciseId = exerciseID;
        // UT comes from the Inspector field UT_number, not from a parameter.
        sup.UT = UT_number;
        sup.role = userRolInExercise;
        sup.submittedTime = time;
        sup.finalGrade = puntuation;
        // The item array is sent without entries whose itemId is 1 or 23.
        sup.items = RemoveHandWashingInteractionsFromItemList(items).ToArray();
        sup.handWashInit = handWashInit;
        sup.handWashEnd = handWashEnd;
        
        yield return connector.SendPuntuation(uwr, authString, sup);

        if (uwr.result == Result.ConnectionError)
        {
            Debug.Log(uwr.error);
            onError?.Invoke(503);
        }
        else
        {
            long responseCode = uwr.responseCode;
            if (responseCode == 200)
            {
                Debug.Log(uwr.downloadHandler.text);
                // The caller gets the JSON of the submitted score, not the server reply, which is
                // only logged.
                string puntuationData = JsonUtility.ToJson(sup);
                onSuccess?.Invoke(puntuationData);
            }
            else
            {
                onError?.Invoke(responseCode);
            }
        }
    }

    public List<ExerciseItem> RemoveHandWashingInteractionsFromItemList(List<ExerciseItem> itemList)
    {
        List<int> indexToRemove = new();
        // Works on a copy, so the caller's list stays unchanged; a null list makes this
        // constructor throw.
        List<ExerciseItem> newItemList = new(itemList);

        #region Search_HandWashing_ItemIndex_List
        for (int i = 0; i < newItemList.Count; i++)
        {
            if(newItemList[i].itemId == 1 || newItemList[i].itemId == 23)
            {
                indexToRemove.Add(i);
            }
        }
        #endregion
        #region Remove_HandWashing_ItemIndex_List
        // Removing from the highest index down keeps earlier indices valid. For itemIds [1, 5, 23]
        // the indexes are [0, 2]; removing 2 and then 0 leaves [5].
        indexToRemove.Reverse();
        foreach(int value in indexToRemove)
        {
            newItemList.RemoveAt(value);
        }
        #endregion

        return newItemList;
    }
}
