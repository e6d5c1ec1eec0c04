/*
 * Appends an error entry, with exception details when an exception is given, to error_log.txt,
 * then shows the caller's text in a message box. Message pairs a timestamp with text and is also
 * used by LoadLog.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Windows.Forms;

namespace Descension
{
    public class Message
    {
        public DateTime time_stamp;
        public string message;

        public Message(DateTime t, string e)
        {
            time_stamp = t;
            message = e;
        }
    }
    public static class ErrorLog
    {
        private static List<Message> error_list = new List<Message>();
        public static void AddError(Message error, Exception ex)
        {
            // Append mode means entries build up across runs. The file sits in the working
            // directory and is created if it does not exist.
            TextWriter write = new StreamWriter("error_log.txt", true);

            string message = error.message;

            // With a null exception, only the caller's text is logged. Otherwise the details are
            // appended straight after that text, with no separator between them.
            if (ex != null)
            {
                message += "Message: " + ex.Message + "\n";
                message += "Exception Type: " + ex.GetType().FullName + "\n";
                message += "Source: " + ex.Source + "\n";
                message += "StrackTrace: " + ex.StackTrace + "\n";
                message +=  "TargetSite: " + ex.TargetSite + "\n";
            }
            
            write.WriteLine(error.time_stamp + " : " + message);
            write.WriteLine();

            write.Close();
            // Only the caller's text is shown to the user; the exception details go to the file
            // alone.
            MessageBox.Show(error.message);
        }
    }
}
