// Part of the server stand-in: what the server knows, each data/*.json under its file name, kept in a state file of the run.
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class State
    {
        public JObject Data;
        // The first sign-in makes a new user (ApiAccount.cs), not the seeded one: the Player's --new-user.
        public bool NewUser;
        readonly string _file;

        public State(string dataFolder, string stateFolder)
        {
            _file = Path.Combine(stateFolder, "server-state.json");
            Data = File.Exists(_file) ? JObject.Parse(File.ReadAllText(_file)) : new JObject();
            // A data file not yet in the saved state (first start, or a file added since) joins it as written.
            foreach (var f in Directory.GetFiles(dataFolder, "*.json"))
                if (Data[Path.GetFileNameWithoutExtension(f)] == null)
                    Data[Path.GetFileNameWithoutExtension(f)] = JToken.Parse(File.ReadAllText(f));
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_file)));
            File.WriteAllText(_file + ".new", Data.ToString());
            File.Move(_file + ".new", _file, true);
        }
    }
}
