/*
 * Maps an access-token response onto a read-only object, mapping the snake_case and hyphenated
 * JSON field names to C# properties.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model
{
    internal sealed class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; private set; }

        /// <summary>
        /// ExpiresIn and RefreshExpiresIn are relative counts stored as received. Nothing here
        /// turns them into an absolute expiry time, so a caller must record when the token arrived.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; private set; }

        [JsonProperty("refresh_expires_in")]
        public int RefreshExpiresIn { get; private set; }

        [JsonProperty("token_type")]
        public string TokenType { get; private set; }

        [JsonProperty("not-before-policy")]
        public int NotBeforePolicy { get; private set; }

        [JsonProperty("scope")]
        public string Scope { get; private set; }

        /// <summary>
        /// Newtonsoft matches these parameters to the JSON fields by name; Create takes the same
        /// parameters in the same order for use from code.
        /// </summary>
        [JsonConstructor]
        private Token(string accessToken, int expiresIn, int refreshExpiresIn, string tokenType, int notBeforePolicy, string scope)
        {
            AccessToken = accessToken;

            ExpiresIn = expiresIn;

            RefreshExpiresIn = refreshExpiresIn;

            TokenType = tokenType;

            NotBeforePolicy = notBeforePolicy;

            Scope = scope;
        }

        internal static Token Create(string accessToken, int expiresIn, int refreshExpiresIn, string tokenType, int notBeforePolicy, string scope) =>
            new Token(accessToken, expiresIn, refreshExpiresIn, tokenType, notBeforePolicy, scope);
    }
}
