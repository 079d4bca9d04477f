using System.IO;

namespace CS
{
    /// <summary>
    /// The program's registration: it keeps the registration file's path, and deregistering
    /// removes that file.
    /// </summary>
    public class TrialMaker
    {
        private readonly string regFilePath;

        public TrialMaker(string softName, string regFilePath, string hideFilePath, string text, int trialDays, int trialRunTimes, string identifier, int keyLength, bool hidden)
        {
            this.regFilePath = regFilePath;
        }

        public byte[] TripleDESKey { get; set; }

        public void Deregister()
        {
            if (File.Exists(regFilePath))
            {
                File.Delete(regFilePath);
            }
        }
    }
}
