/*
 * Splits a command string of the form "command?key=value&key=value" into its command and a
 * parameter dictionary. Text before the first '?' is the command, and only the segment between the
 * first and second '?' is parsed for parameters. Errors are logged and turned into empty results.
 */
using System;
using System.Collections.Generic;

namespace CalvaBex.Common
{
    public class MessageParser
    {
        public static string getCommand(string msg)
        {
            try
            {
                // Split always returns at least one element, so the command is the whole message
                // when there is no '?'. A null message throws, is logged, and yields an empty
                // string.
                string[] msgArr = msg.Split('?');
                if (msgArr.Length > 0)
                    return msgArr[0];
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in MessageParser.getCommand: " + ex.Message);
            }

            return string.Empty;
        }

        public static Dictionary<string, string> getParams(string msg)
        {
            Dictionary<string, string> msgParams = new Dictionary<string, string>();
            try
            {
                string[] msgArr = msg.Split('?');
                if (msgArr.Length > 1)
                {
                    string[] keyParams = msgArr[1].Split('&');
                    foreach(string keyParam in keyParams)
                    {
                        // Splitting into at most two parts keeps later '=' characters in the
                        // value. For example, "cmd?x=1&y=a=b&z" gives x→"1" and y→"a=b", and skips
                        // z because it has no '='.
                        string[] param = keyParam.Split(new char[] { '=' }, 2);
                        if (param.Length == 2)
                        {
                            // A repeated key makes Add throw; the exception is logged and the
                            // method returns the pairs parsed before it.
                            msgParams.Add(param[0], param[1]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Error("Exception in MessageParser.getParams: " + ex.Message);
            }
            return msgParams;
        }
    }
}
