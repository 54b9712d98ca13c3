/*
 * This holds the results of the native version check as plain properties with no logic. It stores
 * the local version path, version string and package version number, plus the allowed and newest
 * versions. Flags record whether the installed package and resources are allowed and up to date.
 */
using GG_GameMsg;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using ObdaVel.Public;

namespace ObdaVel.Main.Download
{
    public class NativeResCheckModel : INativeResCheckModel
    {
        public NativeResCheckModel()
        {
        }

        public string LocalVersionPath { get; set; }
        public string LocalVersion { get; set; }
        public int localApkVersion { get; set; }

        public string AllowVersion { get; set; }
        public string NewestVersion { get; set; }

        public bool ApkAccess { get; set; }
        public bool ApkNewest { get; set; }

        public bool ResAccsee { get; set; }
        public bool ResNewest { get; set; }
    }
}
