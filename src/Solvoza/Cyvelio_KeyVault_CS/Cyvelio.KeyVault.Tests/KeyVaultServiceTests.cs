/*
 * Exercises KeyVaultService against one vault and checks results both through the service and
 * through a separate SecretClient using DefaultAzureCredential. Each test writes a secret under
 * its own name, calls one more service method, then asserts on what the vault returns.
 */
using Azure;
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using System;
using Xunit;

namespace Cyvelio.KeyVault.Tests;

public class KeyVaultServiceTests
{
    const string Vault = "https://cyvelio.vault.localhost:8443/";
    KeyVaultService service = new(Vault);
    SecretClient client = new(new Uri(Vault), new DefaultAzureCredential());

    [Fact]
    public void GetSecretReadsNewestVersion()
    {
        service.SetSecret("a", "1");
        service.SetSecret("a", "2");
        Assert.Equal("2", service.GetSecret("a"));
    }

    [Fact]
    public void UpdateSecretSetsProperties()
    {
        service.SetSecret("b", "1");
        service.UpdateSecret("b");
        SecretProperties properties = client.GetSecret("b").Value.Properties;
        Assert.Equal("text/plain", properties.ContentType);
        Assert.Equal("updated tag", properties.Tags["foo"]);
    }

    [Fact]
    public void DeleteAndPurgeSecretPurges()
    {
        service.SetSecret("c", "1");
        service.DeleteAndPurgeSecret("c");
        // After the purge, a read through the service must fail with status 404, and
        // GetDeletedSecret must fail too.
        Assert.Equal(404, Assert.Throws<RequestFailedException>(() => service.GetSecret("c")).Status);
        Assert.Throws<RequestFailedException>(() => client.GetDeletedSecret("c"));
    }
}
