/*
 * Buffers Message entries in memory and writes them all to message_log.txt on demand, replacing
 * the file each time.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Descension
{
    public static class LoadLog
    {
        public static void AddMessage(Message message)
        {
            message_list.Add(message);
        }

        private static List<Message> message_list = new List<Message>();
        public static void WriteMessageLog()
        {
            // The list is never cleared, so each call rewrites every message added so far.
            TextWriter write = new StreamWriter("message_log.txt", false);

            for (int i = 0; i < message_list.Count; i++)
            {
                write.WriteLine(message_list.ElementAt(i).time_stamp + " : " + message_list.ElementAt(i).message);
                write.WriteLine();
            }
            write.Close();
        }
    }
}
