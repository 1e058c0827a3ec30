// Stand-in for the game client's SDK (see the README): no game client runs here, so the text a
// macro would type into the client is written to standard output instead.
using System;
using System.IO;

namespace Ultima
{
    public static class Client
    {
        private static string _Directory;

        /// <summary>
        /// Keeps the game's folder; throws InvalidOperationException where it does not exist.
        /// </summary>
        public static void SetUltimaOnlineDirectory(string directory)
        {
            if (!Directory.Exists(directory))
            {
                throw new InvalidOperationException("Directory not found: " + directory);
            }

            _Directory = directory;
        }

        /// <summary>
        /// What the game client would receive as typed speech, one line on standard output.
        /// </summary>
        public static void SendText(string text)
        {
            Console.Out.WriteLine(text);
            Console.Out.Flush();
        }
    }
}
