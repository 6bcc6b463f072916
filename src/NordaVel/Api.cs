/*
 * Builds the server calls and posts them as coroutines on this singleton. Each public method packs
 * its arguments into an anonymous object, Send turns it into JSON, and Request posts it and passes
 * a Response to the callback. Identity rides in headers: the external id whenever it is non-null,
 * and the user id once UserIntro has stored a positive one. UserIntro is the only call that sets
 * authenticated, and only on an OK answer. Addresses come from the GAME_SERVER_URL variable when
 * it is set, else from a ServerDefinition resource loaded once.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.Json;
using NordaVel.Customizations;
using UnityEngine;
using UnityEngine.Networking;

namespace NordaVel
{
    /// <summary>
    /// Client of the game's server: every call is a POST of a JSON object to the endpoint named after
    /// the method, answered once on the main thread with the status code and the raw body.
    /// </summary>
    public class Api : Engine.Singleton<Api>
    {
        /// <summary>
        /// IncludeFields makes the serializer write public fields as well as properties, so
        /// argument types that expose fields are not sent as empty objects.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Loaded on the first address lookup that falls back to the resource, then reused. It
        /// stays null while GAME_SERVER_URL is set.
        /// </summary>
        private ServerDefinition definition;
        // The device's id until sign-in sets another: GameSettings names the profile folder after it on first read.
        private string externalId = SystemInfo.deviceUniqueIdentifier;
        private string externalNickname;

        /// <summary>
        /// Zero until UserIntro runs; Request sends X-User-Id only when this is positive.
        /// </summary>
        public int UserId { get; private set; }

        /// <summary>
        /// Set true only by an OK answer to UserIntro; nothing here clears it.
        /// </summary>
        public bool authenticated { get; private set; }

        public void SetExternalId(string id)
        {
            externalId = id;
        }

        public void SetExternalNickname(string nickname)
        {
            externalNickname = nickname;
        }

        public string GetExternalId()
        {
            return externalId;
        }

        public void GetDevicePlayer(string deviceId, Action<Response> callback)
        {
            // Anonymous object properties carry the variable names and no naming policy is set, so
            // the keys are sent exactly as written, e.g. {"deviceId": ...}.
            Send("GetDevicePlayer", new { deviceId }, callback);
        }

        public void GetGooglePlayPlayer(string gpgId, Action<Response> callback)
        {
            Send("GetGooglePlayPlayer", new { gpgId }, callback);
        }

        public void LinkAccounts(int deviceUserId, string gpgId, Action<Response> callback)
        {
            Send("LinkAccounts", new { deviceUserId, gpgId }, callback);
        }

        public void CreateUser(string gpgId, string nickname, uint countryId, uint[] unlockedTrackIds, Action<Response> callback)
        {
            Send("CreateUser", new { gpgId, nickname, countryId, unlockedTrackIds }, callback);
        }

        public void CreateDeviceUser(string deviceId, string nickname, uint countryId, uint[] unlockedTrackIds, Action<Response> callback)
        {
            Send("CreateDeviceUser", new { deviceId, nickname, countryId, unlockedTrackIds }, callback);
        }

        public void UserIntro(int userId, string localTime, Action<Response> callback)
        {
            // Every later request is sent on behalf of this player.
            UserId = userId;
            // UserId is already set, so the intro request itself carries X-User-Id. If the answer
            // isn't OK, UserId stays set while authenticated keeps its earlier value.
            Send("UserIntro", new { userId, localTime }, (response) => {
                if (response.code == ResponseCode.OK)
                {
                    authenticated = true;
                }
                callback(response);
            });
        }

        public void UpdateUserProfile(string profileBase64, Action<Response> callback)
        {
            Send("UpdateUserProfile", new { profileBase64 }, callback);
        }

        public void FinishedRace(int trackId, long totalMs, long[] splitTimesMs, TrophyData[] rewards, string ghostBase64, Action<Response> callback)
        {
            Send("FinishedRace", new { trackId, totalMs, splitTimesMs, rewards, ghostBase64 }, callback);
        }

        public void TrackPosition(int trackId, Action<Response> callback)
        {
            Send("TrackPosition", new { trackId }, callback);
        }

        public void Leaderboards(uint trackId, Action<Response> callback, int offset, byte count, int? country)
        {
            // The callback sits between trackId and offset in the parameters, but the body holds
            // only the data. A null country is written as a JSON null, not left out.
            Send("Leaderboards", new { trackId, offset, count, country }, callback);
        }

        public void MultiplayerLeaderboards(Action<Response> callback, int offset, byte count, int? country)
        {
            Send("MultiplayerLeaderboards", new { offset, count, country }, callback);
        }

        public void TrophiesPosition(Action<Response> callback)
        {
            // An empty object serializes as {}, so the server learns who is asking only from the
            // headers.
            Send("TrophiesPosition", new { }, callback);
        }

        public void TrophiesSeen(Action<Response> callback)
        {
            Send("TrophiesSeen", new { }, callback);
        }

        public void Ghosts(uint trackId, Action<Response> callback, bool personal, bool world, bool national)
        {
            Send("Ghosts", new { trackId, personal, world, national }, callback);
        }

        public void UnlockTrack(uint trackId, uint price, Action<Response> callback)
        {
            Send("UnlockTrack", new { trackId, price }, callback);
        }

        public void UnlockDecal(uint decalId, uint price, Action<Response> callback)
        {
            Send("UnlockDecal", new { decalId, price }, callback);
        }

        public void UnlockColor(uint dyeId, uint price, Action<Response> callback)
        {
            Send("UnlockColor", new { dyeId, price }, callback);
        }

        public void UnlockAddon(uint addonId, uint price, Action<Response> callback)
        {
            Send("UnlockAddon", new { addonId, price }, callback);
        }

        public void UnlockedCustomizations(Action<Response> callback)
        {
            Send("UnlockedCustomizations", new { }, callback);
        }

        public void Skins(Action<Response> callback)
        {
            Send("Skins", new { }, callback);
        }

        public void Skins(Skin carBody, Skin wheels, Skin helmet, Action<Response> callback)
        {
            // This overload saves the three skins through the SaveSkins endpoint, while the
            // parameterless Skins reads them.
            Send("SaveSkins", new { carBody, wheels, helmet }, callback);
        }

        public void PurchaseCoins(string productId, int coins, string transactionId, string payloadJson, Action<Response> callback)
        {
            Send("PurchaseCoins", new { productId, coins, transactionId, payloadJson }, callback);
        }

        public void InitFuel(Action<Response> callback)
        {
            Send("InitFuel", new { }, callback);
        }

        public void Fuel(int amount, uint source, Action<Response> callback)
        {
            Send("Fuel", new { amount, source }, callback);
        }

        public void RewardFreeCoins(string localTime, Action<Response> callback)
        {
            Send("RewardFreeCoins", new { localTime }, callback);
        }

        public void FindRoom(Action<Response> callback)
        {
            Send("FindRoom", new { }, callback);
        }

        public void RoomTick(uint roomId, Action<Response> callback)
        {
            Send("RoomTick", new { roomId }, callback);
        }

        public void LeaveRoom(uint roomId, Action<Response> callback)
        {
            Send("LeaveRoom", new { roomId }, callback);
        }

        public void RoomRaceTimes(uint roomId, Action<Response> callback)
        {
            Send("RoomRaceTimes", new { roomId }, callback);
        }

        public void RoomRaceTime(uint roomId, long timeMs, long[] splitsMs, string ghostBase64, Action<Response> callback)
        {
            Send("RoomRaceTime", new { roomId, timeMs, splitsMs, ghostBase64 }, callback);
        }

        public void FinishRoom(uint roomId, Action<Response> callback)
        {
            Send("FinishRoom", new { roomId }, callback);
        }

        public void SubscribeOneSignalUser(string oneSignalId, Action<Response> callback)
        {
            Send("SubscribeOneSignalUser", new { oneSignalId }, callback);
        }

        public void UnsubscribeOneSignalUser(uint recordId, Action<Response> callback)
        {
            Send("UnsubscribeOneSignalUser", new { recordId }, callback);
        }

        private void Send<T>(string endpoint, T body, Action<Response> callback)
        {
            // The body is serialized now, before the request starts, so later changes to argument
            // arrays don't reach it. The coroutine belongs to this component, so if its object is
            // deactivated or destroyed mid-request, the callback never runs.
            StartCoroutine(Request(endpoint, JsonSerializer.Serialize(body, options), callback));
        }

        private IEnumerator Request(string endpoint, string body, Action<Response> callback)
        {
            // Created outside the using block so it outlives the disposed request and can be
            // handed to the callback.
            var response = new Response();
            using (var request = new UnityWebRequest(GetAddress(endpoint), "POST"))
            {
                // The JSON text goes out as UTF-8 bytes.
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/json");
                // externalId starts as the device id, so this header is left out only after
                // SetExternalId(null).
                if (externalId != null)
                {
                    request.SetRequestHeader("X-External-Id", externalId);
                }
                if (UserId > 0)
                {
                    request.SetRequestHeader("X-User-Id", UserId.ToString());
                }

                // Suspends until the request completes or fails; the status and body are read only
                // after this.
                yield return request.SendWebRequest();

                // A failed connection is reported as -1.
                response.code = request.isNetworkError ? -1 : (int)request.responseCode;
                // A network error puts the error message in the body instead of server text. HTTP
                // errors such as 404 or 500 are not network errors, so they arrive with their own
                // code and the server's body.
                response.body = request.isNetworkError ? request.error : request.downloadHandler.text;
            }
            // Runs once per call, after the request is disposed, on the main thread where
            // coroutines run.
            callback(response);
        }

        private string GetAddress(string endpoint)
        {
            // GAME_SERVER_URL ("http://host:port") replaces the Url and Port of the settings asset.
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            // An empty or missing variable falls through to the settings asset.
            if (!string.IsNullOrEmpty(url))
            {
                // Trailing slashes are trimmed so exactly one slash separates the base and the
                // endpoint, whether or not the variable ends in one.
                return url.TrimEnd('/') + "/" + endpoint;
            }
            if (definition == null)
            {
                // Loaded by name from a Resources folder on first use and cached in definition for
                // later calls.
                definition = (ServerDefinition)Resources.Load("ServerDefinition", typeof(ServerDefinition));
            }
            return definition.GetAddress(endpoint);
        }
    }
}
