// Part of the stand-in for Unity's crash reports, written from the game's callers: the reports are the files
// *.crash that a crash left in the run folder (persistent/CrashReports); Remove deletes one.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class CrashReport
    {
        readonly string m_path;

        CrashReport(string path)
        {
            m_path = path;
            text = File.ReadAllText(path);
            time = File.GetLastWriteTimeUtc(path);
        }

        public readonly string text;

        public readonly DateTime time;

        public static CrashReport[] reports
        {
            get
            {
                string dir = Path.Combine(Application.persistentDataPath, "CrashReports");
                if (!Directory.Exists(dir)) return new CrashReport[0];
                string[] files = Directory.GetFiles(dir, "*.crash");
                Array.Sort(files, StringComparer.Ordinal);
                return Array.ConvertAll(files, f => new CrashReport(f));
            }
        }

        public void Remove()
        {
            if (File.Exists(m_path)) File.Delete(m_path);
        }
    }
}
