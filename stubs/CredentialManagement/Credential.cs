// Plain stand-in for the Windows Credential Manager's generic credentials (not on Linux): each
// credential is a file named after its target under the user's application data folder
// (CREDENTIAL_STORE_DIR overrides it), readable by that user only where the OS allows it.
using System;
using System.IO;
using System.Text;

namespace CredentialManagement
{
    public enum PersistanceType { Session = 1, LocalComputer = 2, Enterprise = 3 }

    public class Credential : IDisposable
    {
        public Credential() { }
        public Credential(string username, string password, string target)
        {
            Username = username; Password = password; Target = target;
        }

        public string Target { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public PersistanceType PersistanceType { get; set; } = PersistanceType.LocalComputer;

        public static string StoreDirectory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CREDENTIAL_STORE_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CredentialStore");
                return dir;
            }
        }

        private string FilePath
        {
            get
            {
                if (string.IsNullOrEmpty(Target)) throw new InvalidOperationException("Target must be set.");
                return Path.Combine(StoreDirectory, Convert.ToBase64String(Encoding.UTF8.GetBytes(Target)).Replace('/', '_') + ".cred");
            }
        }

        public bool Exists() => File.Exists(FilePath);

        /// <summary>Reads the stored user name and password of Target; false when none is stored.</summary>
        public bool Load()
        {
            if (!Exists()) return false;
            string[] lines = File.ReadAllLines(FilePath, Encoding.UTF8);
            Username = lines.Length > 0 ? Encoding.UTF8.GetString(Convert.FromBase64String(lines[0])) : null;
            Password = lines.Length > 1 ? Encoding.UTF8.GetString(Convert.FromBase64String(lines[1])) : null;
            return true;
        }

        public bool Save()
        {
            Directory.CreateDirectory(StoreDirectory);
            File.WriteAllLines(FilePath, new[]
            {
                Convert.ToBase64String(Encoding.UTF8.GetBytes(Username ?? "")),
                Convert.ToBase64String(Encoding.UTF8.GetBytes(Password ?? ""))
            }, Encoding.UTF8);
            return true;
        }

        public bool Delete()
        {
            if (!Exists()) return false;
            File.Delete(FilePath);
            return true;
        }

        public void Dispose() { }
    }
}
