// Stand-in for the PlayFab sign-in service; not PlayFab itself. No server is reached: the service's
// titles, accounts and title data are held in this process.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public class PlayFabError
    {
        public string ErrorMessage;
        public string GenerateErrorReport() => "PlayFab error: " + ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        /// <summary>Each title's data by title id, as its dashboard holds it.</summary>
        public static readonly Dictionary<string, Dictionary<string, string>> TitleData = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Each account as "title/device id", as the dashboard lists them.</summary>
        public static readonly HashSet<string> Accounts = new HashSet<string>();
        private static string signedInTitle;

        /// <summary>
        /// Both callbacks run before this method returns in this stub, unlike PlayFab, which
        /// answers after a server round trip.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            signedInTitle = null;
            string title = PlayFabSettings.TitleId;
            string account = title + "/" + request.AndroidDeviceId;
            string error = string.IsNullOrEmpty(title) ? "no title id is set"
                : !TitleData.ContainsKey(title) ? "title " + title + " does not exist"
                : !Accounts.Contains(account) && !request.CreateAccount ? "user not found" : null;
            if (error != null)
            {
                errorCallback(new PlayFabError { ErrorMessage = error });
                return;
            }
            Accounts.Add(account);
            signedInTitle = title;
            resultCallback(new LoginResult());
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback,
            Action<PlayFabError> errorCallback)
        {
            if (signedInTitle == null)
            {
                errorCallback(new PlayFabError { ErrorMessage = "must be logged in" });
                return;
            }
            Dictionary<string, string> data = TitleData[signedInTitle];
            resultCallback(new GetTitleDataResult
            {
                Data = data.Where(p => request.Keys == null || request.Keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)
            });
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public bool CreateAccount;
    }

    public class LoginResult { }

    public class GetTitleDataRequest
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }
}
