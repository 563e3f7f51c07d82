using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One play session on the player with its own save folder; the log is kept for asserts.
    /// </summary>
    public sealed class Session : IDisposable
    {
        private static readonly string[] Settings =
            { "UNITY_PLATFORM", "UNITY_DEVICE_MODEL", "UNITY_ADS_RESULT", "SHARESDK_RESPONSE", "CHANNEL_SDK", "UNITY_RANDOM_SEED" };

        public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "dogs-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter log = new StringWriter();

        static Session() => Program.Register();

        public Session()
        {
            foreach (var name in Settings) Environment.SetEnvironmentVariable(name, null);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
            Player.Out = log;
        }

        /// <summary>A new player who finished the tutorial, in the village.</summary>
        public static Session InGame(int seed = 1)
        {
            var s = new Session();
            Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", seed.ToString());
            s.Start();
            s.Do("wait 0.1");
            PlayerPrefs.SetInt("IsCompleteGuide", 1);
            s.Start();
            s.Do("wait 4");
            return s;
        }

        public string Log => log.ToString();

        public void Start() => Player.Start("Loading");

        public void Do(params string[] commands)
        {
            foreach (var c in commands) Player.Do(c);
        }

        public string Show(string path = null) => Player.Show(path);

        public GameObject Find(string path) => Player.Find(path);

        /// <summary>The log written since the last call.</summary>
        public string Take()
        {
            var text = log.ToString();
            log.GetStringBuilder().Clear();
            return text;
        }

        /// <summary>Set by a test that expects the game to log an error.</summary>
        public bool AllowErrors { get; set; }

        public void Dispose()
        {
            Player.Out = Console.Out;
            if (!AllowErrors) Assert.DoesNotContain("[error]", Log);
            try
            {
                Directory.Delete(SaveFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
