using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Settings
{
    /// <summary>
    /// The meta (HTTP) servers and the realtime servers that the game may use, each list taken
    /// from its setting (an environment variable holding addresses separated by commas), and the
    /// ones chosen in the developer settings, kept in PlayerPrefs. The first meta server is used
    /// until another is chosen; the realtime server is automatic (the match names its room) until
    /// one is chosen.
    /// </summary>
    public class Servers
    {
        public const string MetaServersSetting = "META_SERVERS";
        public const string RealtimeServersSetting = "REALTIME_SERVERS";

        private const string Automatic = "automatic";
        private const string MetaKey = "servers.meta";
        private const string RealtimeKey = "servers.realtime";

        private string[] metaServers = new string[0];
        private string[] realtimeServers = {Automatic};

        public static Servers Instance { get; } = new Servers();

        /// <summary>
        /// The base address of the meta server's requests.
        /// </summary>
        public string Meta { get; private set; }

        public string RealtimeEndpoint { get; private set; }

        public bool AutomaticRealtime => RealtimeEndpoint == null;

        public void Initialize()
        {
            metaServers = Read(MetaServersSetting);
            realtimeServers = new[] {Automatic}.Concat(Read(RealtimeServersSetting)).ToArray();
            Choose(PlayerPrefs.GetString(MetaKey, null), PlayerPrefs.GetString(RealtimeKey, Automatic));
        }

        /// <summary>
        /// Lists the servers in the developer settings' dropdowns, with the chosen ones selected.
        /// </summary>
        public void Render(Dropdown meta, Dropdown realtime)
        {
            meta.options = metaServers.Select(s => new Dropdown.OptionData(s)).ToList();
            meta.value = Math.Max(0, Array.IndexOf(metaServers, Meta));
            realtime.options = realtimeServers.Select(s => new Dropdown.OptionData(s)).ToList();
            realtime.value = Math.Max(0, Array.IndexOf(realtimeServers, RealtimeEndpoint ?? Automatic));
        }

        public void Setup(string meta)
        {
            Setup(meta, RealtimeEndpoint ?? Automatic);
        }

        public void Setup(string meta, string realtime)
        {
            Choose(meta, realtime);
            PlayerPrefs.SetString(MetaKey, Meta);
            PlayerPrefs.SetString(RealtimeKey, RealtimeEndpoint ?? Automatic);
            PlayerPrefs.Save();
        }

        public override string ToString()
        {
            return $"Servers: meta {Meta}, realtime {RealtimeEndpoint ?? Automatic}";
        }

        /// <summary>
        /// A choice that is not in the lists (the settings changed) falls back to the default.
        /// </summary>
        private void Choose(string meta, string realtime)
        {
            Meta = metaServers.Contains(meta) ? meta : metaServers.FirstOrDefault();
            RealtimeEndpoint = realtime != Automatic && realtimeServers.Contains(realtime) ? realtime : null;
        }

        private static string[] Read(string setting)
        {
            return (Environment.GetEnvironmentVariable(setting) ?? string.Empty)
                .Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .ToArray();
        }
    }
}
