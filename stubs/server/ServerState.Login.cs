// Part of the game's server stand-in: what the login path received, and the switches for its failure paths.
using System.Collections.Generic;

namespace ObdaVel.Server
{
    public partial class ServerState
    {
        /// <summary>The paths (before "?") of the account logins received (Core/indexs, Core/facebooks), in order.</summary>
        public readonly List<string> LoginPaths = new List<string>();
        /// <summary>How many disaster-recovery lookups (php_backup_host) were received.</summary>
        public int BackupLookups;
        /// <summary>Users whose older hall session was told that the account signed in elsewhere.</summary>
        public readonly List<uint> SignedInElsewhere = new List<uint>();

        /// <summary>Test-only (set only by a test's own call): while set, account logins through the host.json domains answer HTTP 503, as domains that are down; the recovery host ("/dr") still answers.</summary>
        public bool DomainsDown;
        /// <summary>Set at the server's start (Program.Settings) or by a test: while set, account logins answer code 1 (server maintenance) with this message.</summary>
        public string MaintenanceMessage;
        /// <summary>Set at the server's start (Program.Settings) or by a test: while set, the login reply announces this version (version_name) with these notes, as an optional update.</summary>
        public string NewVersion;
        public string[] NewVersionNotes = new string[0];
    }
}
