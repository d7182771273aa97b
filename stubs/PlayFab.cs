// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels), a game backend that is not
// rebuilt: an in-memory server (PlayFabServer) that answers each call at once, in the order the
// request arrives, through the caller's result or error callback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine.Purchasing;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public class PlayFabError
    {
        public string ErrorMessage;
        internal string call;

        public string GenerateErrorReport()
        {
            return "/Client/" + call + ": " + ErrorMessage;
        }
    }

    public class PlayFabAccount
    {
        public string PlayFabId, DeviceId, Email, Password;
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        public List<ItemInstance> Items = new List<ItemInstance>();
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int> { { "CR", PlayFabServer.startingCredits } };
    }

    // The host side: the title's accounts and the player signed in on this device.
    public static class PlayFabServer
    {
        // The title's initial deposit of its currency "CR" for a new player.
        public static int startingCredits = 100;
        public static List<PlayFabAccount> accounts = new List<PlayFabAccount>();
        public static PlayFabAccount player;

        public static void Reset()
        {
            accounts.Clear();
            player = null;
        }

        internal static void Answer<TResult>(string call, bool needsPlayer, Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            TResult result;
            try
            {
                if (needsPlayer && player == null)
                    throw new InvalidOperationException("Must be logged in to call this method");
                result = work();
            }
            catch (InvalidOperationException e)
            {
                errorCallback?.Invoke(new PlayFabError { call = call, ErrorMessage = e.Message });
                return;
            }
            resultCallback?.Invoke(result);
        }

        internal static PlayFabAccount SignIn(PlayFabAccount account, string refusal)
        {
            if (account == null)
                throw new InvalidOperationException(refusal);
            return player = account;
        }
    }

    public static class PlayFabClientAPI
    {
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("LoginWithAndroidDeviceID", false, () =>
            {
                var account = PlayFabServer.accounts.FirstOrDefault(a => a.DeviceId == request.AndroidDeviceId);
                if (account == null && request.CreateAccount == true)
                {
                    account = new PlayFabAccount { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), DeviceId = request.AndroidDeviceId };
                    PlayFabServer.accounts.Add(account);
                }
                return new LoginResult { PlayFabId = PlayFabServer.SignIn(account, "User not found").PlayFabId };
            }, resultCallback, errorCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("LoginWithEmailAddress", false, () =>
            {
                var account = PlayFabServer.accounts.FirstOrDefault(a => a.Email != null && a.Email == request.Email && a.Password == request.Password);
                return new LoginResult { PlayFabId = PlayFabServer.SignIn(account, "Invalid email address or password").PlayFabId };
            }, resultCallback, errorCallback);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("AddUsernamePassword", true, () =>
            {
                if (request.Email == null || !request.Email.Contains("@"))
                    throw new InvalidOperationException("Email address is not valid");
                if (request.Password == null || request.Password.Length < 6)
                    throw new InvalidOperationException("Password must be at least 6 characters long");
                if (PlayFabServer.accounts.Any(a => a.Email == request.Email))
                    throw new InvalidOperationException("Email address already exists");
                PlayFabServer.player.Email = request.Email;
                PlayFabServer.player.Password = request.Password;
                return new AddUsernamePasswordResult();
            }, resultCallback, errorCallback);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("GetAccountInfo", true, () => new GetAccountInfoResult
            {
                AccountInfo = new UserAccountInfo { PlayFabId = PlayFabServer.player.PlayFabId, PrivateInfo = new UserPrivateAccountInfo { Email = PlayFabServer.player.Email } }
            }, resultCallback, errorCallback);
        }

        // The player's location is where this device is: the country in PLAYER_COUNTRY, none when unset.
        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("GetPlayerProfile", true, () =>
            {
                string country = Environment.GetEnvironmentVariable("PLAYER_COUNTRY");
                var locations = new List<LocationModel>();
                if (!string.IsNullOrEmpty(country) && request.ProfileConstraints != null && request.ProfileConstraints.ShowLocations)
                    locations.Add(new LocationModel { CountryCode = country });
                return new GetPlayerProfileResult { PlayerProfile = new PlayerProfileModel { PlayerId = PlayFabServer.player.PlayFabId, Locations = locations } };
            }, resultCallback, errorCallback);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("GetUserInventory", true, () => new GetUserInventoryResult
            {
                Inventory = PlayFabServer.player.Items.Where(i => i.Expiration == null || i.Expiration > DateTime.UtcNow).ToList(),
                VirtualCurrency = new Dictionary<string, int>(PlayFabServer.player.VirtualCurrency),
            }, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("UpdatePlayerStatistics", true, () =>
            {
                foreach (var statistic in request.Statistics)
                    PlayFabServer.player.Statistics[statistic.StatisticName] = statistic.Value;
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        // Accepts only purchase data the store issued, once, and grants the item it names for as many
        // days as its id names (sub1: 1 day ... sub30: 30 days).
        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            PlayFabServer.Answer("ValidateGooglePlayPurchase", true, () =>
            {
                string signature;
                if (request.ReceiptJson == null || !Store.issued.TryGetValue(request.ReceiptJson, out signature) || signature != request.Signature)
                    throw new InvalidOperationException("Receipt is invalid");
                string productId = JsonDocument.Parse(request.ReceiptJson).RootElement.GetProperty("productId").GetString();
                int days;
                if (!productId.StartsWith("sub") || !int.TryParse(productId.Substring(3), out days))
                    throw new InvalidOperationException("Item " + productId + " not found in the catalog");
                Store.issued.Remove(request.ReceiptJson);
                PlayFabServer.player.Items.Add(new ItemInstance { ItemId = productId, ItemInstanceId = Guid.NewGuid().ToString("N"), Expiration = DateTime.UtcNow.AddDays(days) });
                return new ValidateGooglePlayPurchaseResult();
            }, resultCallback, errorCallback);
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest { public string AndroidDeviceId; public bool? CreateAccount; }
    public class LoginWithEmailAddressRequest { public string Email, Password, TitleId; }
    public class LoginResult { public string PlayFabId; }
    public class AddUsernamePasswordRequest { public string Email, Password; }
    public class AddUsernamePasswordResult { }
    public class GetAccountInfoRequest { }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class UserAccountInfo { public string PlayFabId; public UserPrivateAccountInfo PrivateInfo; }
    public class UserPrivateAccountInfo { public string Email; }
    public class GetPlayerProfileRequest { public string PlayFabId; public PlayerProfileViewConstraints ProfileConstraints; }
    public class PlayerProfileViewConstraints { public bool ShowLocations; }
    public class GetPlayerProfileResult { public PlayerProfileModel PlayerProfile; }
    public class PlayerProfileModel { public string PlayerId; public List<LocationModel> Locations; }
    public class LocationModel { public string CountryCode; }
    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }
    public class ItemInstance { public string ItemId, ItemInstanceId; public DateTime? Expiration; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsResult { }
    public class ValidateGooglePlayPurchaseRequest { public string CurrencyCode, ReceiptJson, Signature; public uint? PurchasePrice; }
    public class ValidateGooglePlayPurchaseResult { }
}
