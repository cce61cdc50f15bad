using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;

namespace Game.Remote
{
    public static class HttpRequestMaster
    {
        static readonly HttpClient _client = new();

        /// <summary>
        /// The game server's address. The procedure's name is added to it.
        /// </summary>
        public static string ServerAddress = "http://localhost:8377/";

        /// <summary>
        /// Posts the params as a form and applies the JSON answer to a new T. An HTTP error or an error answer
        /// is logged, and onSuccess is not called.
        /// </summary>
        public static void Request<T>(string procedure, Dictionary<string, object> requestParams, Action<T> onSuccess) where T : ServerResponce, new()
        {
            var form = new FormUrlEncodedContent(requestParams.Select(p =>
                new KeyValuePair<string, string>(p.Key, Convert.ToString(p.Value, CultureInfo.InvariantCulture) ?? string.Empty)));
            Hashtable hash;
            try
            {
                var response = _client.Send(new HttpRequestMessage(HttpMethod.Post, ServerAddress + procedure) { Content = form });
                response.EnsureSuccessStatusCode();
                using var json = JsonDocument.Parse(response.Content.ReadAsStream());
                hash = (Hashtable)ToObject(json.RootElement);
            }
            catch (Exception e) when (e is HttpRequestException || e is JsonException || e is InvalidCastException)
            {
                Debug.LogError(procedure + ": " + e.Message);
                return;
            }

            var data = new T();
            data.Apply(hash);
            if (data.error != null)
            {
                Debug.LogError(procedure + ": " + data.error);
                return;
            }
            onSuccess?.Invoke(data);
        }

        static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var hash = new Hashtable();
                    foreach (var property in element.EnumerateObject()) hash[property.Name] = ToObject(property.Value);
                    return hash;
                case JsonValueKind.Array:
                    return new ArrayList(element.EnumerateArray().Select(ToObject).ToArray());
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out var number) ? number : element.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
