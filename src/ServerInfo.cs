/*
 * Asks PlayFab for the title's "adUrl" data entry. On success the value is stored in adUrl and
 * logged; on failure the error report is logged. A reply without that key sets adUrl to null.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Server-side settings of the signed-in title.
/// </summary>
public class ServerInfo : MonoBehaviour
{
    [HideInInspector] public string adUrl;

    public void getAdUrlFromServer()
    {
        var request = new GetTitleDataRequest { Keys = new List<string> { "adUrl" } };
        PlayFabClientAPI.GetTitleData(request, OnTitleData, OnError);
    }

    private void OnTitleData(GetTitleDataResult result)
    {
        if (result.Data.TryGetValue("adUrl", out adUrl))
        {
            Debug.Log("Ad url: " + adUrl);
        }
    }

    private void OnError(PlayFabError error)
    {
        Debug.LogError(error.GenerateErrorReport());
    }
}
