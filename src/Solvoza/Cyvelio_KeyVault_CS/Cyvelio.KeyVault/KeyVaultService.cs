using Azure;
using Azure.Core;
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using System;
using System.Configuration;

namespace Cyvelio.KeyVault
{
    public class KeyVaultService
    {
        string _keyVaultEndpoint = ConfigurationManager.AppSettings["ApiConnectKeyVault"];
             
        string _Env = ConfigurationManager.AppSettings["Env"];

        SecretClient client;

        public KeyVaultService() : this(null) {
        }

        public KeyVaultService(string keyvaultEndpoint)
        {
            // A null or empty argument keeps the configured endpoint; new Uri throws if neither is
            // set.
            if (!string.IsNullOrEmpty(keyvaultEndpoint))
            {
                _keyVaultEndpoint = keyvaultEndpoint;
            }
            // Exact, case-sensitive match: only "LOCAL" uses the Azure CLI login; any other value
            // uses DefaultAzureCredential.
            if(_Env=="LOCAL")
                client = new SecretClient(new Uri(_keyVaultEndpoint), new AzureCliCredential());
            else
                client = new SecretClient(new Uri(_keyVaultEndpoint), new DefaultAzureCredential());
        }
        /// <summary>
        /// Create secret and store in key vault
        /// </summary>        
        /// <param name="secretName">Name of the key</param>
        /// <param name="secretValue">Value of the key</param>
        public void SetSecret(string secretName, string secretValue)
        {
            client.SetSecret(secretName, secretValue);
        }
        /// <summary>
        /// Read key vault secret by key
        /// </summary>        
        /// <param name="secretName">Key name</param>
        /// <returns>value of key</returns>
        public string GetSecret(string secretName)
        {
            // Returns the latest version's value.
            return client.GetSecret(secretName).Value.Value;
        }
        /// <summary>
        /// Update secret properties in key vault
        /// </summary>
        /// <param name="secretName">Key name</param>
        public void UpdateSecret(string secretName)
        {
            KeyVaultSecret secret = client.GetSecret(secretName);

            secret.Properties.ContentType = "text/plain";
            secret.Properties.Tags["foo"] = "updated tag";

            client.UpdateSecretProperties(secret.Properties);
        }
        /// <summary>
        /// Delete and remove secret from key vault
        /// </summary>
        /// <param name="secretName">Key value to remove from key vault</param>
        public void DeleteAndPurgeSecret(string secretName)
        {
            DeleteSecretOperation operation = client.StartDeleteSecret(secretName);

            // Purging is only accepted once deletion has finished, so this polls every two seconds
            // and blocks the calling thread until then.
            while (!operation.HasCompleted)
            {
                System.Threading.Thread.Sleep(2000);

                operation.UpdateStatus();
            }

            DeletedSecret secret = operation.Value;

            // Purging permanently removes the deleted secret, so it cannot be recovered
            // afterwards.
            client.PurgeDeletedSecret(secret.Name);
        }
    }
}
