/*
 * Builds login authorizations. The constructor fixes an account and a secret, and each Create call
 * stamps the current time and signs it. A receiver holding the same secret can recompute the token
 * from Account and Timestamp and compare it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CyvaTec.Games.Runtime.Security
{
    /// <summary>
    /// An account and the client secret; Create signs "account:timestamp" with HMAC-SHA256.
    /// </summary>
    public class ClientCredentials
    {
        readonly string account;
        readonly string secret;

        public ClientCredentials(string account, string secret)
        {
            // Both values are checked here, so Create never works on a null account or secret.
            this.account = account ?? throw new ArgumentNullException(nameof(account));
            this.secret = secret ?? throw new ArgumentNullException(nameof(secret));
        }

        public IAuthorization Create()
        {
            // Whole seconds, so two Create calls within the same second give the same token.
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(account + ":" + timestamp));
                // The 32-byte hash becomes 64 lowercase hex characters.
                return new Authorization(account, timestamp, Convert.ToHexString(hash).ToLowerInvariant());
            }
        }

        class Authorization : IAuthorization
        {
            public Authorization(string account, long timestamp, string token)
            {
                Account = account;
                Timestamp = timestamp;
                Token = token;
            }

            public string Account { get; }
            public long Timestamp { get; }
            public string Token { get; }
        }
    }
}
