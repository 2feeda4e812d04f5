/*
 * Sets, reads back, updates, then deletes and purges the secret named by args[0], with value
 * args[1].
 */
#:project ../Cyvelio.KeyVault
#:property AppConfig=App.config

using Cyvelio.KeyVault;

KeyVaultService service = new KeyVaultService();
service.SetSecret(args[0], args[1]);
System.Console.WriteLine(service.GetSecret(args[0]));
service.UpdateSecret(args[0]);
service.DeleteAndPurgeSecret(args[0]);
