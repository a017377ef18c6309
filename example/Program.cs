using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DallaRexLibrary;

/// <summary>
/// Usage: Example.exe PASSWORD TEXT [TEXT ...]. Runs each job of the security interface on each
/// text, as the host program would, and prints the results.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Example.exe PASSWORD TEXT [TEXT ...]");
            // Exit code 2 marks a usage error. Code 0 is returned only after every text has been
            // run.
            return 2;
        }
        string password = args[0];
        RoyalSecurityInterfaceBase security = new RoyalSecurityInterface();
        foreach (string text in args.Skip(1))
        {
            Console.WriteLine("text: " + text);

            string encrypted = security.Encrypt(text, false, password);
            Console.WriteLine("  with password:   " + encrypted);
            Console.WriteLine("  decrypted:       " + security.Decrypt(encrypted, false, password));

            // With the static key the password is passed as null. The tests show that a given
            // password is ignored whenever useStaticKey is true.
            string encryptedStatic = security.Encrypt(text, true, null);
            Console.WriteLine("  with static key: " + encryptedStatic);
            Console.WriteLine("  decrypted:       " + security.Decrypt(encryptedStatic, true, null));

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            byte[] encryptedBytes = security.Encrypt(bytes, false, password);
            byte[] decryptedBytes = security.Decrypt(encryptedBytes, false, password);
            // The match column compares the decrypted bytes with the original. The encrypted
            // length is longer and is not expected to equal either.
            Console.WriteLine("  bytes: {0} encrypted to {1}, decrypted to {2}, match: {3}",
                bytes.Length, encryptedBytes.Length, decryptedBytes.Length, bytes.SequenceEqual(decryptedBytes));

            // Without a stored hash a fresh salt is drawn, so the printed hash changes for each
            // text and each run. VerifyPassword still accepts it.
            string hash = security.GetPasswordHash(password);
            var document = new DallaRexLibrary.DallaRex { PasswordHash = hash };
            Console.WriteLine("  password hash:   " + hash);
            Console.WriteLine("  document accepts the password: " + security.VerifyPassword(document, password));
            Console.WriteLine("  document accepts a wrong one:  " + security.VerifyPassword(document, password + "x"));

            var config = new SecureContainerConfiguration
            {
                Password = password,
                Items = new List<SecureContainerItem> { new SecureContainerItem { ItemType = SecureContainerItemTypes.MetaData, Data = bytes } },
            };
            // The container is read back with the password it was written with. Single throws
            // unless exactly one item comes back.
            byte[] container = security.GetSecureContainerContent(config);
            SecureContainerConfiguration read = security.GetSecureContainerFromRawData(container, password);
            Console.WriteLine("  container: {0} bytes, metadata read back: {1}",
                container.Length, Encoding.UTF8.GetString(read.Items.Single().Data));
        }
        return 0;
    }
}
