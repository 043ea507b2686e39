// Stand-in for the plug-ins the scripts name: Google Play Games sign-in (signs in the account named by a setting,
// and fails with an error text when none is set), Facebook (what login.cs names; nothing signs in) and SimpleJSON
// (the namespace alone).
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>The Play Games account of this phone; none: sign-in fails. The start sets it (--google).</summary>
        public static string Account;
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        readonly LocalUser user = new LocalUser();

        PlayGamesPlatform()
        {
            user.signIn = () =>
            {
                if (string.IsNullOrEmpty(Account)) return (false, "no Google account on this phone");
                user.id = Account;
                return (true, null);
            };
        }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
        /// <summary>Makes Play Games the platform behind Social.</summary>
        public static void Activate() => Social.active = Instance.user;
        public bool IsAuthenticated() => user.authenticated;
        public void SignOut() { user.authenticated = false; user.id = string.Empty; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace Facebook.Unity
{
    public interface ILoginResult
    {
        string Error { get; }
    }

    public static class FB
    {
        public static bool IsLoggedIn => false;
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken => null;
        public IEnumerable<string> Permissions => new string[0];
    }
}

namespace SimpleJSON
{
    /// <summary>The scripts import this namespace but use nothing from it.</summary>
    internal static class Unused { }
}
