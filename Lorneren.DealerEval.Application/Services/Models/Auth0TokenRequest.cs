/*
 * Body of an Auth0 token request; JsonPropertyName makes System.Text.Json write snake_case keys
 * such as client_id and grant_type.
 */
using System.Text.Json.Serialization;

namespace Lorneren.DealerEval.Application.Services.Models
{
    public class Auth0TokenRequest
    {
        [JsonPropertyName("client_id")]
        public string ClientId { get; set; }

        [JsonPropertyName("client_secret")]
        public string ClientSecret { get; set; }

        [JsonPropertyName("grant_type")]
        public string GrantType { get; set; }

        [JsonPropertyName("audience")]
        public string Audience { get; set; }
    }
}
